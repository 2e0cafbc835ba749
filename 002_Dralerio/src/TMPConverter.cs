/*
 * Editor tools for moving UI text to right-to-left TextMeshPro. ConvertPrefabs and Convert swap
 * each TextMeshProUGUI, in the listed prefabs or the loaded scenes, for an RTLTextMeshPro with the
 * same text and layout settings and the chosen font, copying through the tmpItem component as a
 * buffer. The other commands turn off raycasting on RTL texts in the prefabs and delete sub-mesh
 * children.
 */
using System.Linq;
using RTLTMPro;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity adds an RTLTextMeshPro next to this component, which can serve as tmpItem.
/// </summary>
[RequireComponent(typeof(RTLTextMeshPro))]
public class TMPConverter : MonoBehaviour {

    /// <summary>
    /// Settings of each text are copied into it before the original is destroyed, then copied from
    /// it onto the replacement.
    /// </summary>
    public RTLTextMeshPro tmpItem;
    /// <summary>
    /// Replaces the source font on every converted text.
    /// </summary>
    public TMP_FontAsset font;
    /// <summary>
    /// Roots searched by ConvertPrefabs and UncheckRaycast; an empty list makes RemoveSubMeshUI
    /// search the loaded scenes instead.
    /// </summary>
    public List<GameObject> prefabs;

    [ContextMenu("Convert Prefabs")]
    [ExecuteInEditMode]
    public void ConvertPrefabs()
    {
        var tms = new List<TextMeshProUGUI>();
        foreach (var item in prefabs)
        {
            // Inactive children are skipped, since includeInactive is left false.
            tms.AddRange(item.GetComponentsInChildren<TextMeshProUGUI>());
        }
            
        for (int i = 0; i < tms.Count; i++)
        {
            TextMeshProUGUI tm = tms[i];
            tmpItem.text = tm.text;
            tmpItem.font = font;
            tmpItem.fontStyle = tm.fontStyle;
            tmpItem.color = tm.color;
            tmpItem.fontSize = tm.fontSize;
            tmpItem.autoSizeTextContainer = tm.autoSizeTextContainer;
            tmpItem.alignment = tm.alignment;
            tmpItem.enableWordWrapping = tm.enableWordWrapping;
            tmpItem.overflowMode = tm.overflowMode;
            tmpItem.enableKerning = tm.enableKerning;

            GameObject tmGO = tm.gameObject;
            // The original must go before AddComponent, as a GameObject holds only one Graphic;
            // true allows destroying components on prefab assets.
            DestroyImmediate(tm, true);
            RTLTextMeshPro newTM = tmGO.AddComponent<RTLTextMeshPro>();
            newTM.text = tmpItem.text;
            newTM.font = font;
            newTM.fontStyle = tmpItem.fontStyle;
            newTM.color = tmpItem.color;
            newTM.fontSize = tmpItem.fontSize;
            newTM.autoSizeTextContainer = tmpItem.autoSizeTextContainer;
            newTM.alignment = tmpItem.alignment;
            newTM.enableWordWrapping = tmpItem.enableWordWrapping;
            newTM.overflowMode = tmpItem.overflowMode;
            newTM.enableKerning = tmpItem.enableKerning;
        }
    }

    [ContextMenu("Convert to RTL")]
	[ExecuteInEditMode]
    public void Convert()
    {
        List<TextMeshProUGUI> tms = FindObjectsOfType<TextMeshProUGUI>().ToList();
        // RTLTextMeshPro is a TextMeshProUGUI, so existing RTL texts are also rebuilt; only the
        // scratch tmpItem is left out.
        tms.Remove(tmpItem);
        for (int i = 0; i < tms.Count; i++)
        {
            TextMeshProUGUI tm = tms[i];
            tmpItem.text = tm.text;
            tmpItem.font = font;
            tmpItem.fontStyle = tm.fontStyle;
            tmpItem.color = tm.color;
            tmpItem.fontSize = tm.fontSize;
            tmpItem.autoSizeTextContainer = tm.autoSizeTextContainer;
            tmpItem.alignment = tm.alignment;
            tmpItem.enableWordWrapping = tm.enableWordWrapping;
            tmpItem.overflowMode = tm.overflowMode;
            tmpItem.enableKerning = tm.enableKerning;

            GameObject tmGO = tm.gameObject;
            DestroyImmediate(tm, true);
            RTLTextMeshPro newTM = tmGO.AddComponent<RTLTextMeshPro>();
            newTM.text = tmpItem.text;
            newTM.font = font;
            newTM.fontStyle = tmpItem.fontStyle;
            newTM.color = tmpItem.color;
            newTM.fontSize = tmpItem.fontSize;
            newTM.autoSizeTextContainer = tmpItem.autoSizeTextContainer;
            newTM.alignment = tmpItem.alignment;
            newTM.enableWordWrapping = tmpItem.enableWordWrapping;
            newTM.overflowMode = tmpItem.overflowMode;
            newTM.enableKerning = tmpItem.enableKerning;
        }
    }

    [ContextMenu("Uncheck Raycast")]
    [ExecuteInEditMode]
    public void UncheckRaycast()
    {
        List<RTLTextMeshPro> tms = new List<RTLTextMeshPro>();
        foreach (var item in prefabs)
        {
            tms.AddRange(item.GetComponentsInChildren<RTLTextMeshPro>());
        }
        for (int i = 0; i < tms.Count; i++)
        {
            RTLTextMeshPro tm = tms[i];
            // Only raycastTarget changes; text and layout stay.
            tm.raycastTarget = false;
        }
    }

    [ContextMenu("RemoveSubMeshUI")]
	[ExecuteInEditMode]
    public void RemoveSubMeshUI()
    {
        List<RTLTextMeshPro> tms = new List<RTLTextMeshPro>();
        if (prefabs.Count == 0)
        {
            tms = FindObjectsOfType<RTLTextMeshPro>().ToList();
            // Leaving tmpItem out keeps its own sub-mesh child.
            tms.Remove(tmpItem);
            
        }
        else
        {
            foreach (var item in prefabs)
            {
                tms.AddRange(item.GetComponentsInChildren<RTLTextMeshPro>());
            }
        }

        for (int i = 0; i < tms.Count; i++)
        {
            RTLTextMeshPro tm = tms[i];
            // Only the first child is checked; a TMP_SubMeshUI on a later child stays.
            if (tm.transform.childCount > 0 && tm.transform.GetChild(0).GetComponent<TMP_SubMeshUI>())
            {
                DestroyImmediate(tm.transform.GetChild(0).gameObject, true);
            }
        }
    }
}
