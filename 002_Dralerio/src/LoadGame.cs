using System.Collections;
using UnityEngine;

public class LoadGame : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Load());
    }
    IEnumerator Load()
    {
        // Waits at least one frame, since WaitForSeconds resumes no earlier than the next frame.
        yield return new WaitForSeconds(0.01f);
        // Index 1 is the second scene in the build settings list.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }
}
