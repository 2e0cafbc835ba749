/*
 * A dark overlay image that cuts a rectangular or elliptical hole around the current step's
 * highlighted spot and lets touches pass only through that hole. SetData runs for each step: it
 * sets the overlay alpha, picks a shader keyword and, for shaped holes, sends the hole to the
 * material's "_Rect" vector in 0..1 overlay space. IsRaycastLocationValid then uses the same
 * highlight area, in its own local space, to decide which touches the overlay swallows. Awake must
 * run first to cache the image, its starting alpha and the shader property id.
 */
using Dralerio.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Tutorial{

    [RequireComponent(typeof(Image))]
    public class TutorialBackground : MonoBehaviour, ICanvasRaycastFilter{
        /// <summary>
        /// The alpha used whenever a step does not hide the panel. It starts as the image's alpha
        /// in Awake, and a new value takes effect on the next SetData.
        /// </summary>
        public float ImageAlphaChannel {
            get { return _imageAlphaChannel; }
            set { _imageAlphaChannel = value; }
        }
        public Image Image {
            get {
                return _image;
            }
        }

        private int _rectId;
        private Image _image;
        private RectTransform _myRectTransform;
        private RectTransform _highlightArea;
        private HighlightType _highlightType;
        

        private Vector4 _rect = default(Vector4);
        /// <summary>
        /// Reused each call. Assigning it as shaderKeywords replaces the whole set, so exactly one
        /// shape keyword is active.
        /// </summary>
        private string[] _keywordArray = new string[1];
        /// <summary>
        /// A HighlightType missing from this map makes the indexer in SetData throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<HighlightType, string> _keywords = new Dictionary<HighlightType, string>() {
        {HighlightType.None, "SHAPE_NONE" },
        {HighlightType.Rect, "SHAPE_RECT"},
        {HighlightType.Ellipse, "SHAPE_ELLIPSE"}
    };

        private const string TutorialTapButtonName = "TutorialTap";
        private  bool _tutorialTapAwaiting = false;        

        private float _imageAlphaChannel;

        private void Awake() {
            _image = GetComponent<Image>();
            _imageAlphaChannel = _image.color.a;
            // Gives this image its own material instance, so the keyword and vector set later do
            // not change the shared material asset.
            _image.material = new Material(_image.material);
            _rectId = Shader.PropertyToID("_Rect");
            _myRectTransform = GetComponent<RectTransform>();
            _image.material = new Material(_image.material);
        }

        
        public void SetData(TutorialStep step) {

            // When the step waits on the "TutorialTap" button, the overlay catches every touch,
            // hole or not.
            _tutorialTapAwaiting = (
                step.AdvanceType == TutorialAdvanceType.Button &&
                step.AdvanceId == TutorialTapButtonName
            );

            Color color = _image.color;

            // A hidden panel is only transparent. It still takes part in raycasting.
            if (step.hideDarkPanel)
                color.a = 0;
            else color.a = _imageAlphaChannel;

            _image.color = color;
            _highlightType = step.HighlightType;
            _keywordArray[0] = _keywords[_highlightType];

	        if (_highlightType != HighlightType.None) {
                
                // For a shaped highlight, the step's SpotId must resolve to a spot with a
                // HighlightArea.
                TutorialSpot spot = TutorialManager.Instance.GetSpot(step.SpotId);
                _highlightArea = spot.HighlightArea;

                // calculate screen coordinates for highlight area corners
                Vector3 areaMin = _highlightArea.rect.min;
Vector3 areaMax = _highlightArea.rect.max;
                Vector3 worldMin = _highlightArea.TransformPoint(areaMin);
                Vector3 worldMax = _highlightArea.TransformPoint(areaMax);
                // Transform them into our coordinate space
                
                Vector3 localMin = transform.InverseTransformPoint(worldMin);
                Vector3 localMax = transform.InverseTransformPoint(worldMax);
                // convert them to [0..1] coordinate space
                
                Rect overlayRect = _myRectTransform.rect;
                // The local point is measured from the overlay's centre, so adding 0.5 moves it
                // into 0..1. For example, x = -250 on a 1000-wide overlay gives -0.25 + 0.5 =
                // 0.25.
                Vector2 normalizedMin = new Vector2(localMin.x / overlayRect.width + 0.5f, localMin.y / overlayRect.height + 0.5f);
                Vector2 normalizedMax = new Vector2(localMax.x / overlayRect.width + 0.5f, localMax.y / overlayRect.height + 0.5f);
                // Now we have valid [0..1] rect
                if (_highlightType == HighlightType.Rect) {
                    _rect.x = normalizedMin.x; _rect.y = normalizedMin.y;
                    _rect.z = normalizedMax.x; _rect.w = normalizedMax.y;
                }
                // for ellipse we compute center and radiuses
                else if (_highlightType == HighlightType.Ellipse) {
                    // Centre and half-sizes: a min x of 0.25 and a max x of 0.75 give a centre of
                    // 0.5 and an x radius of 0.25.
                    _rect.x = (normalizedMin.x + normalizedMax.x)*0.5f;
                    _rect.y = (normalizedMin.y + normalizedMax.y)*0.5f;
                    _rect.z = (normalizedMax.x - normalizedMin.x)*0.5f;
                    _rect.w = (normalizedMax.y - normalizedMin.y)*0.5f;
                }
            }


            _image.material.shaderKeywords = _keywordArray;

	        if (_highlightType != HighlightType.None) {
                // With no highlight, the last vector is left on the material, and the SHAPE_NONE
                // keyword stops it from being drawn.
                _image.material.SetVector(_rectId, _rect);
            }

        }

        /// <summary>
        /// Returning true means the overlay is hit and blocks the touch. False lets the touch reach
        /// whatever is below, which happens only inside the hole.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {

            if (_tutorialTapAwaiting) // tutorial tap button
                return true;
            
            if (_highlightType == HighlightType.None) // means there is no hole
		        return true;
            
            // first transform point into local coordinate system of highlight area
            Vector3 localPoint = _highlightArea.InverseTransformPoint(eventCamera.ScreenToWorldPoint(sp));
            // then compare it with area rect
            Rect areaRect = _highlightArea.rect;

            if (_highlightType == HighlightType.Ellipse) {
                // https://en.wikipedia.org/wiki/Ellipse#General_ellipse
                var xTerm = Mathf.Pow(localPoint.x / (areaRect.width * 0.5f), 2);
                var yTerm = Mathf.Pow(localPoint.y / (areaRect.height * 0.5f), 2);
                
                // Assumes the highlight area's pivot is centred; the radii are the half-width and
                // half-height, as in the drawn ellipse.
                return (xTerm + yTerm) > 1;
            }

            // Rect.Contains uses the same local space as the point. Inside the rect the result is
            // false, so the touch passes through.
            return !(
                _highlightType == HighlightType.Rect && 
                areaRect.Contains(localPoint)
            );
        }
    }
    
}
