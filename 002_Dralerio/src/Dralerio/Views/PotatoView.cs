/*
 * Shows a frying potato: an animated cooking sprite with particles while it sits on the table, and
 * a separate dragged sprite while it is held. Cookable updates drive the animator stage and the
 * stage sounds. Drag updates refresh those visuals, play the pick sound and stop or restart the
 * looping cooking sound. Previous stage and drag state are kept so sounds fire only on
 * transitions. The pool callbacks reset that state and stop the loop.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Touch;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    public class PotatoView : MonoBehaviour, ICookableMaterialVisualHandler, IDraggableVisualHandler, IFastPoolItem
    {
        public SpriteRenderer DraggedRenderer;

        [Space]
        public Animator CookingAnimator;
        public SpriteRenderer CookingRenderer;
        public SpriteRenderer ParticleRenderer;
        public SpriteRenderer SmokeRenderer;

        [Header("Sound")]
        [SoundGroup]
        public string AddSound;

        [SoundGroup]
        public string OilSplashSound;

        [SoundGroup]
        public string CookingSound;

        [SoundGroup]
        public string ReadySound;

        [SoundGroup]
        public string BurnSound;

        [SoundGroup]
        public string PickSound;

        /// <summary>
        /// Reset to None on pooling, so the first Raw stage plays the add, splash and cooking
        /// sounds.
        /// </summary>
        private CookingStage _prevCookingStage;
        private DragState _prevDragState;
        /// <summary>
        /// Handle of the looping cooking sound. Non-null means the loop is playing and must be
        /// stopped on pickup or despawn.
        /// </summary>
        private PlaySoundResult _cookingSoundResult;

        /// <summary>
        /// White with zero alpha: the start point for the particle and smoke fade-ins.
        /// </summary>
        private Color _transparentColor = new Color(1f, 1f, 1f, 0f);
        private int _cookingStageHash;

        private void Awake()
        {
            // Cached once so each stage update sets the animator parameter without hashing the
            // name again.
            _cookingStageHash = Animator.StringToHash("CookingStage");

            ParticleRenderer.color = _transparentColor;
        }

        public void OnCookableMaterialChanged(Entity entity)
        {
            // Entities that cannot be dragged count as on the table.
            bool visible = !entity.hasDraggable || entity.draggable.State == DragState.OnTable;
            ParticleRenderer.enabled = visible;
            if (visible)
            {
                // Starts the 1.5 s fade-in only if the particles are not already opaque and no
                // fade is running, so frequent updates do not restart it.
                if (!Mathf.Approximately(ParticleRenderer.color.a, 1f) &&
                    !DOTween.IsTweening(ParticleRenderer))
                    ParticleRenderer.DOFade(1f, 1.5f).SetEase(Ease.InCubic);
            }
            else
            {
                ParticleRenderer.DOKill();
                // Reset to transparent on hide so the next time the potato is on the table the
                // particles fade in from zero.
                ParticleRenderer.color = _transparentColor;
            }

            if (!entity.hasDraggable || entity.draggable.State == DragState.OnTable)
            {
                // The animator receives the stage as its integer value in the CookingStage
                // parameter.
                CookingAnimator.SetInteger(_cookingStageHash, (int)entity.cookable.Stage);

                DraggedRenderer.enabled = false;
                CookingRenderer.enabled = true;
            }
            else
            {
                DraggedRenderer.enabled = true;
                CookingRenderer.enabled = false;
            }

            CookingStage newStage = entity.cookable.Stage;
            if (_prevCookingStage != newStage)
            {
                // Stage sounds play only on the table. The previous stage is still updated below,
                // so a change that happens in the air is not replayed after the drop.
                if (!entity.hasDraggable || entity.draggable.State == DragState.OnTable)
                {
                    if (newStage == CookingStage.Raw)
                    {
                        MasterAudio.PlaySoundAndForget(AddSound);
                        MasterAudio.PlaySoundAndForget(OilSplashSound);
                        // The cooking sound's result is kept, unlike the one-shot sounds, so the
                        // loop can be stopped later.
                        _cookingSoundResult = MasterAudio.PlaySound(CookingSound);
                    }
                    else if (newStage == CookingStage.Cooked)
                    {
                        MasterAudio.PlaySoundAndForget(ReadySound);
                    }
                    else if (newStage == CookingStage.Burnt)
                    {
                        MasterAudio.PlaySoundAndForget(BurnSound);
                    }
                }

                _prevCookingStage = newStage;
            }
        }

        public void OnDraggableChanged(Entity entity)
        {
            // Shared visuals refresh first, for an entity still cookable; this method adds only the
            // pick and cooking sounds.
            if (entity.hasCookable)
                OnCookableMaterialChanged(entity);

            DragState newDragState = entity.draggable.State;
            if (_prevDragState != newDragState)
            {
                if (newDragState == DragState.OnAir)
                {
                    MasterAudio.PlaySound(PickSound);
                    if (_cookingSoundResult != null)
                    {
                        // Lifting the potato silences the frying loop, and the handle is cleared
                        // so a later drop may restart it.
                        _cookingSoundResult.ActingVariation.Stop();
                        _cookingSoundResult = null;
                    }
                }
                else
                {
                    if (entity.hasCookable && _cookingSoundResult == null)
                    {
                        // Putting it back restarts the cooking loop, but only for an entity still
                        // cookable and not already playing it (a drop onto a raw stage starts it).
                        _cookingSoundResult = MasterAudio.PlaySound(CookingSound);
                    }
                }

                _prevDragState = newDragState;
            }
        }

        public void OnFastInstantiate()
        {
            // Every renderer starts hidden until the first cookable or drag update decides which
            // one to show.
            DraggedRenderer.enabled = false;
            CookingRenderer.enabled = false;
            ParticleRenderer.enabled = false;

            ParticleRenderer.DOKill();
            ParticleRenderer.color = _transparentColor;

            _prevCookingStage = CookingStage.None;
            _prevDragState = DragState.OnTable;

            _cookingSoundResult = null;

            SmokeRenderer.DOKill();
            SmokeRenderer.color = _transparentColor;
            // The smoke fades in from transparent over 1.5 s each time a pooled instance is
            // reused.
            SmokeRenderer.DOFade(1f, 1.5f).SetEase(Ease.InCubic);
        }

        public void OnFastDestroy()
        {
            // Stops a cooking loop still playing when the potato returns to the pool.
            if (_cookingSoundResult != null)
            {
                _cookingSoundResult.ActingVariation.Stop();
                _cookingSoundResult = null;
            }
        }
    }
}
