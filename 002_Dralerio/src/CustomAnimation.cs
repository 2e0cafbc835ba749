/*
 * Scales this transform back and forth between from and to in fixed-timestep increments, repeating
 * the cycle times times. DoYoyoLoopingScale starts the coroutine with the public fields, and
 * OnDisable stops it.
 */
using Dralerio.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomAnimation : MonoBehaviour
{
  public float interval;
  public int times;
  public Vector3 from;
  public Vector3 to;

  public void DoYoyoLoopingScale()
  {
    StartCoroutine(YoyoLoopingScale(interval, times, from, to));
  }

  private IEnumerator YoyoLoopingScale(float interval, int times, Vector3 from, Vector3 to)
  {
    // The step count is interval divided by the physics step. For example, an interval of 0.5 with
    // fixedDeltaTime 0.02 gives 25 steps up and 25 steps down per cycle.
    var steps = (int)(interval / Time.fixedDeltaTime);
    var oneStep = new Vector3((to.x - from.x) / steps, (to.y - from.y) / steps, (to.z - from.z) / steps);
    for (int i = 0; i < times; i++)
    {
      // Each cycle restarts from from, so float error from the additions does not carry into the
      // next cycle.
      transform.localScale = from;
      for (int j = 0; j < steps; j++)
      {
        transform.localScale += oneStep;
        yield return new WaitForFixedUpdate();
      }

      for (int j = 0; j < steps; j++)
      {
        transform.localScale -= oneStep;
        yield return new WaitForFixedUpdate();
      }
    }
  }

  void OnDisable()
  {
    StopAllCoroutines();
  }
}
