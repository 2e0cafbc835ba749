/*
 * Holds a tutorial spot's id, its panel and highlight area, and the finger animation's start and
 * end points.
 */
using UnityEngine;

public class TutorialSpot : MonoBehaviour
{
    public string Id;

    [Header("Visual")]
    public Transform PanelRoot;
    public RectTransform HighlightArea;

    [Header("Finger Animation")]
    public Transform StartPoint;
    public Transform EndPoint;
}
