/*
 * Positions and animates a tutorial overlay that follows a spot in the scene. SetData takes a
 * step, looks up its spot from TutorialManager, and shows or hides the UI element. Update then
 * tweens the root panel toward the spot's PanelRoot whenever the spot moves or a new step arrives.
 * Each tween tick replays the finger animation the step asks for at the spot's start and end
 * points. The hand animations share one cached looping sequence, which every play or hide call
 * kills before building the next. OnStartedToShow fills the text and arrow for the current step
 * and hides the finger until the next move tween re-applies it.
 */
using System.Collections;
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using DoozyUI;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Event;
using Dralerio.Tutorial;
using Dralerio.Utilities;
using Ounce.Dependency;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views
{
    public class TutorialView : MonoBehaviour
    {
        /// <summary>
        /// This name is used unless Kernel.Instance.applyNewTutorial is set; in that case every
        /// show and hide call targets "Tutorial_1" instead.
        /// </summary>
        private const string ElementName = "Tutorial";

        public TutorialBackground Background;
        public Transform RooTransform;
        public RTLTextMeshPro Text;
        public Transform HandTransform;
        public Image FingerImage;
        public Image FingerHeadImage;
        public TutorialArrowImage[] ArrowImages;

        private UIElement _uiElement;
        private TutorialStep _data;

        private TutorialSpot _spot;

        /// <summary>
        /// White at zero alpha; the finger head is reset to it so each animation starts the head
        /// invisible and fades it in.
        /// </summary>
        private Color _transparentColor = new Color(1, 1, 1, 0);
        /// <summary>
        /// The single running hand animation; it is kept so the next play or hide call can kill it
        /// before starting another, so two loops never drive the hand at once.
        /// </summary>
        private Sequence _cachedHandSequence;
        /// <summary>
        /// This is PanelRoot's position when the last move tween started; _dirty forces a new tween
        /// even when that position is unchanged.
        /// </summary>
        private Vector3 _cachedPrevPosition;
        private bool _dirty;

        private Player player;

        private void Awake()
        {
            _uiElement = GetComponent<UIElement>();
            
            // Read once from the shared pool data, so the player entity must already exist when
            // this view wakes.
            player = Pools.sharedInstance.data.playerEntity.player;
        }

        private void Update()
        {
            // With no step, or a hidden one, there is nothing to follow and _spot may be null.
            if (_data == null || _data.Hidden)
            {
                return;
            }

            var distance = Vector3.Distance(_cachedPrevPosition, _spot.PanelRoot.position);
            // A new tween starts only if the spot moved since the last one or SetData marked a new
            // step; otherwise the running tween is left alone.
            if (!_dirty && Mathf.Approximately(distance, 0))
            {
                return;
            }

            // Moves toward the spot over 0.5 s. OnUpdate runs on every tween tick, so Tap and Drag
            // rebuild the hand sequence at the spot's current points while the panel travels.
            RooTransform.DOMove(_spot.PanelRoot.position, 0.5f)
                .SetEase(Ease.InOutQuad)
                .OnUpdate(() =>
                {
                    if (_data.FingerAnimation == FingerAnimation.None)
                    {
                        HideFinger();
                    }
                    else if (_data.FingerAnimation == FingerAnimation.Tap)
                    {
                        PlayTapAnimation(_spot.StartPoint.position);
                    }
                    else if (_data.FingerAnimation == FingerAnimation.Drag)
                    {
                        PlayDragAnimation(_spot.StartPoint.position, _spot.EndPoint.position);
                    }
                });
            RooTransform.DOScale(_spot.PanelRoot.localScale, 0.5f).SetEase(Ease.InOutQuad);
            // The rotation snaps to identity rather than tweening, so a rotated spot never tilts
            // the overlay.
            RooTransform.rotation = Quaternion.identity;

            Background.SetData(_data);

            // Storing the position here is what makes the next frame's distance test return early
            // while the spot stays put.
            _cachedPrevPosition = _spot.PanelRoot.position;
            _dirty = false;
        }

        public void SetData(TutorialStep data)
        {
            _data = data;
            if (!_data.Hidden)
            {
                // Setting _dirty makes the next Update tween to the new spot even if it sits where
                // the old one did.
                _spot = TutorialManager.Instance.GetSpot(_data.SpotId);
                _dirty = true;

                // If the element is already visible, the text and arrows are refreshed right away;
                // otherwise the element is asked to show.
                if (_uiElement.isVisible)
                {
                    OnStartedToShow();
                }
                else
                {
                    UIManager.ShowUiElement(!Kernel.Instance.applyNewTutorial ? ElementName : "Tutorial_1");
                }
            }
            else
            {
                // Killing the move tween stops its OnUpdate from reading the spot cleared next.
                // _data keeps the hidden step, so Update returns early.
                RooTransform.DOKill();
                _spot = null;

                if (_uiElement.isVisible)
                {
                    UIManager.HideUiElement(!Kernel.Instance.applyNewTutorial ? ElementName : "Tutorial_1");
                }
            }
        }

        public void Close()
        {
            // The move's OnUpdate reads the step and spot cleared below.
            RooTransform.DOKill();
            _data = null;
            _spot = null;

            UIManager.HideUiElement(!Kernel.Instance.applyNewTutorial ? ElementName : "Tutorial_1");
        }

        #region Hand Animation

        public void PlayTapAnimation(Vector3 point)
        {
            if (_cachedHandSequence != null)
            {
                _cachedHandSequence.Kill();
                _cachedHandSequence = null;
            }

            HandTransform.DOKill();
            HandTransform.position = point;
            HandTransform.localScale = Vector3.one;

            FingerHeadImage.DOKill();
            FingerHeadImage.color = _transparentColor;

            FingerImage.enabled = true;
            FingerHeadImage.enabled = true;

            _cachedHandSequence = DOTween.Sequence();

            // Scales to 0.8 and fades the head in together over 0.5 s, then holds for 1 s. Restart
            // loops forever, snapping back to scale 1 and a transparent head every 1.5 s.
            _cachedHandSequence
                .Append(HandTransform.DOScale(0.8f, 0.5f).SetEase(Ease.InOutElastic))
                .Insert(0, FingerHeadImage.DOFade(1, 0.5f).SetEase(Ease.InOutElastic))
                .AppendInterval(1)
                .SetLoops(-1, LoopType.Restart);
        }

        public void PlayDragAnimation(Vector3 start, Vector3 end)
        {
            if (_cachedHandSequence != null)
            {
                _cachedHandSequence.Kill();
                _cachedHandSequence = null;
            }

            HandTransform.DOKill();
            HandTransform.position = start;
            HandTransform.localScale = Vector3.one;

            FingerHeadImage.DOKill();
            FingerHeadImage.color = _transparentColor;

            FingerImage.enabled = true;
            FingerHeadImage.enabled = true;

            var distance = Vector3.Distance(end, start);
            // The hand moves at 3 units per second: a 6-unit drag takes 2 s. When start equals
            // end, the move has zero duration.
            var time = distance / 3;

            _cachedHandSequence = DOTween.Sequence();

            // The press takes 0.5 s, with the head fading in from 0.2 s to 0.5 s; then comes the
            // move, then a 1 s hold. Each cycle restarts at start.
            _cachedHandSequence
                .Append(HandTransform.DOScale(0.8f, 0.5f))
                .Insert(0.2f, FingerHeadImage.DOFade(1, 0.3f))
                .Append(HandTransform.DOMove(end, time).SetEase(Ease.InOutCubic))
                .AppendInterval(1)
                .SetLoops(-1, LoopType.Restart);
        }

        public void HideFinger()
        {
            if (_cachedHandSequence != null)
            {
                _cachedHandSequence.Kill();
                _cachedHandSequence = null;
            }

            // The hand transform keeps its last position and scale; only the images are disabled.
            HandTransform.DOKill();
            FingerImage.enabled = false;

            FingerHeadImage.DOKill();
            FingerHeadImage.enabled = false;
        }

        #endregion

        /// <summary>
        /// Expects a current step. For a visible step it loads the text by TextId, restarts the
        /// text object, and enables only the arrows whose Direction matches the step's. A match on
        /// several arrows shows them all; no match shows none.
        /// </summary>
        public void OnStartedToShow()
        {
            if (!_data.Hidden)
            {
                var txt = StatHelper.GetTutorialText(_data.TextId);
                Text.text = txt;

                StartCoroutine(ReActivateText());

                var currentDirection = _data.Direction;
                for (var i = 0; i < ArrowImages.Length; i++)
                {
                    ArrowImages[i].Image.enabled = ArrowImages[i].Direction == currentDirection;
                }
            }

            // The finger is hidden even for a visible step; the next move tween started in Update
            // re-applies the step's animation.
            HideFinger();
        }

        private IEnumerator ReActivateText()
        {
            // Deactivates the text object at the end of the frame the new string was set and
            // reactivates it one frame later, so its disable and enable run after the text
            // changed.
            yield return new WaitForEndOfFrame();
            Text.gameObject.SetActive(false);
            yield return null;
            Text.gameObject.SetActive(true);
        }

        public void OnHide()
        {
            HideFinger();
        }
    }
}
