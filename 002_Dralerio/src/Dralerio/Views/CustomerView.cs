/*
 * Animates a pooled customer: walking in from offscreen, walking out, showing its mood sprite and
 * blinking at random. Entity changes arrive through OnCustomerChanged. It runs the intro or outro
 * tween at most once per pool use, guarded by two flags that the pool callbacks reset. It then
 * binds the order spot's view to OrderParent and picks the mood sprite. OnFastInstantiate starts
 * the blink loop and OnFastDestroy kills the tweens and stops it. Between uses the view sits at
 * scale zero.
 */
using System;
using System.Collections;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Wave;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace Dralerio.Views
{
    /// <summary>
    /// Inspector pairing of a mood with the sprite shown for it; OnCustomerChanged looks these up
    /// by mood.
    /// </summary>
    [Serializable]
    public class CustomerMoodSprite
    {
        public CustomerMood Mood;
        public Sprite       Sprite;
    }

    [RequireComponent (typeof (EntityLink))]
    public class CustomerView : MonoBehaviour, ICustomerVisualHandler, IFastPoolItem
    {
        public Transform         OrderParent;
        public SortingGroup      SortingGroup;
        public SpriteRenderer    MoodRenderer;
        /// <summary>
        /// Every mood the entity can hold needs an entry here; with no match, FirstOrDefault
        /// returns null before its Sprite is read.
        /// </summary>
        public CustomerMoodSprite[]     MoodSprites;
        public SpriteRenderer    HalfEyeRenderer;
        public SpriteRenderer    ClosedEyeRenderer;

        public float VerticalTweenAmplitude = 0.2f;
        public float VerticalTweenPeriod    = 0.4f;
        
        [Header ("Sound")]
        [SoundGroup]
        public  string IntroDialogue;
        private bool   _introDone;
        private bool   _outroDone;
        /// <summary>
        /// True only when both eye renderers are assigned; BlinkCoroutine exits at once otherwise.
        /// </summary>
        private bool   _hasEyes;
        private Coroutine _blinkCoroutine;
        
        /// <summary>
        /// The tween start callbacks swap to the moving layer while the customer walks, and the
        /// complete callbacks swap back to the still layer.
        /// </summary>
        private const string _stillLayerName  = "Customer Still";
        private const string _movingLayerName = "Customer Moving";
        
        public void OnCustomerChanged (Entity entity)
        {
            var customerComponent = entity.customer;

            // The intro runs once per pool use, and only after the view has been parented under
            // its spot; until then the intro state is seen again and waited on.
            if (!_introDone && customerComponent.State == CustomerState.Intro)
            {
                var customerSpot = entity.placeable.Spot;
                if (transform.parent == customerSpot.view.GameObject.transform)
                {
                    _introDone = true;
                    // From() tweens from startingX to the current position, so spot index 2 and
                    // above walk in from world x -8 and lower indices from +8.
                    var startingX = customerComponent.CachedSpotIndex >= 2 ? -8f : 8f;

                    // Outer spots take longer: index 0 or 3 gives ceil(2 + 1.5) = 4 units, and
                    // index 1 or 2 gives ceil(2.5) = 3 units; each unit is the level's
                    // CustomerIntroDuration, minus 0.7 s overall.
                    var introUnits = Mathf.CeilToInt (2 + Mathf.Abs (customerComponent.CachedSpotIndex - 1.5f));
                    var duration  = introUnits * Pools.sharedInstance.gameplay.level.Data.CustomerIntroDuration;
                    duration -= 0.7f;
                    
                    // Resets to the spot's origin at full scale before the From tween, since a
                    // pooled view arrives at scale zero.
                    transform.localPosition = Vector3.zero;
                    transform.localScale    = Vector3.one;
                    
                    transform.DOMoveX (startingX, duration)
                             .From ()
                             .SetEase (Ease.OutQuad)
                             .OnStart (() =>
                                       {
                                           MasterAudio.PlaySound (IntroDialogue);
                                           SortingGroup.sortingLayerName = _movingLayerName;
                                       })
                             .OnComplete (() => { SortingGroup.sortingLayerName = _stillLayerName; });
                    
                    // Rounded up to an even count so the yoyo bob ends back at its starting
                    // height; e.g. 1.7 s / 0.4 = 4.25 gives 5, then 6.
                    var loops = Mathf.CeilToInt (duration / VerticalTweenPeriod);
                    loops += loops % 2;
                    transform.DOLocalMoveY (-VerticalTweenAmplitude, VerticalTweenPeriod)
                             .SetEase (Ease.InOutSine)
                             .SetLoops (loops, LoopType.Yoyo);
                }
            }
            else if (!_outroDone && customerComponent.State == CustomerState.Outro)
            {
                _outroDone = true;

                // Outro units run the other way from the intro: index 0 or 3 gives 3 - ceil(1.5) =
                // 1 and index 1 or 2 gives 3 - ceil(0.5) = 2, so outer spots leave fastest, with
                // no 0.7 s trim.
                var outroUnits = 3 - Mathf.CeilToInt (Mathf.Abs (customerComponent.CachedSpotIndex - 1.5f));
                var duration  = outroUnits * Pools.sharedInstance.gameplay.level.Data.CustomerIntroDuration;
                // Leaves toward the side opposite its entry; e.g. index 3 entered from -8 and
                // exits to +8.
                var endingX   = customerComponent.CachedSpotIndex >= 2 ? 8f : -8f;

                transform.DOMoveX (endingX, duration)
                         .SetEase (Ease.OutQuad)
                         .OnStart (() => { SortingGroup.sortingLayerName = _movingLayerName; })
                         .OnComplete (() => { SortingGroup.sortingLayerName = _stillLayerName; });
                
                // Floored and not evened, unlike the intro; e.g. 1.0 s / 0.4 = 2.5 gives 2 yoyo
                // legs.
                var loops = Mathf.FloorToInt (duration / VerticalTweenPeriod);
                // Target is the world y read now, lowered by the amplitude, not a local offset as
                // in the intro.
                transform.DOMoveY (transform.position.y - this.VerticalTweenAmplitude, this.VerticalTweenPeriod)
                         .SetEase (Ease.InOutSine)
                         .SetLoops (loops, LoopType.Yoyo);
            }
            
            // Runs on every change, not only at intro or outro.
            var orderSpot = customerComponent.OrderSpot;

            // Replaces the order spot's view only when it is missing or points elsewhere, so
            // repeated changes don't replace the component again.
            if (!orderSpot.hasView || orderSpot.view.GameObject != OrderParent.gameObject)
            {
                orderSpot.ReplaceView(OrderParent.gameObject);
            }

            var customerMoodSprite = MoodSprites.FirstOrDefault (moodSprite => moodSprite.Mood == entity.customer.Mood);
            MoodRenderer.sprite = customerMoodSprite.Sprite;
        }

        private void Awake ()
        {
            _hasEyes = HalfEyeRenderer != null && ClosedEyeRenderer != null;
            if (_hasEyes)
            {
                // Both eye overlays start hidden; BlinkCoroutine shows them only briefly.
                HalfEyeRenderer.enabled   = false;
                ClosedEyeRenderer.enabled = false;
            }
        }

        private void Start ()
        {
            // Kept at zero scale until the intro sets it to one.
            transform.localScale = Vector3.zero;
        }

        /// <summary>
        /// Each cycle waits 2 to 10 s, then shows the half-closed eye for 0.01 s and the closed eye
        /// for 0.15 s; it loops until stopped in OnFastDestroy or the object is disabled.
        /// </summary>
        private IEnumerator BlinkCoroutine ()
        {
            if (!_hasEyes)
            {
                yield break;
            }
            while (true)
            {
                var delay = Random.Range (2f, 10f);
                yield return new WaitForSeconds (delay);

                HalfEyeRenderer.enabled = true;
                yield return new WaitForSeconds (0.01f);
                HalfEyeRenderer.enabled = false;

                ClosedEyeRenderer.enabled = true;
                yield return new WaitForSeconds (0.15f);
                ClosedEyeRenderer.enabled = false;
            }
        }
        
        public void OnFastInstantiate ()
        {
            _introDone   = false;
            _outroDone   = false;
            transform.localScale = Vector3.zero;
            // Restarted on every reuse; the stored handle lets OnFastDestroy stop this run.
            _blinkCoroutine = StartCoroutine (BlinkCoroutine ());
        }

        public void OnFastDestroy ()
        {
            _introDone = false;
            _outroDone = false;
            // Kills any intro, outro or bob tweens still running so they can't move the object
            // during its next use.
            transform.DOKill ();
            transform.localScale = Vector3.zero;
            if (_blinkCoroutine != null)
            {
                StopCoroutine (_blinkCoroutine);
                _blinkCoroutine = null;
            }
        }
    }
}
