/*
 * Redraws a pot's portion sprites and cooking animation from its entity; the pot and drag
 * callbacks both go through one update that reads the remaining and capacity counts, the drag
 * state and whether the filler is enabled.
 */
using DG.Tweening;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    [RequireComponent(typeof(FillablePot))]
    public class FillablePotView : LevelDesignNode, IFillablePotVisualHandler, IDraggableVisualHandler
    {
        public bool BlinkEffect;
        public Animator Animator;
        public SpriteRenderer[] PortionRenderers;

        private const string CookingParameterName = "IsCooking";

        private int _cookingParameterHash;

        private Color _transparent = new Color(1, 1, 1, 0.5f);

        private void Awake()
        {
            _cookingParameterHash = Animator.StringToHash(CookingParameterName);
        }

        public override void Init(int stage)
        {
            // Only stage 2 resets the portions, leaving just portion 0 visible.
            if (stage != 2) return;

            for (int i = 0; i < PortionRenderers.Length; i++)
            {
                PortionRenderers[i].enabled = i <= 0;
            }
        }

        private void UpdateVisuals(Entity entity)
        {
            PotComponent pot = entity.pot;
            bool isOnAir = entity.hasDraggable && entity.draggable.State == DragState.OnAir;
            bool isCooking = entity.filler.Enabled;

            if (Animator != null)
            {
                Animator.SetBool(_cookingParameterHash, isCooking);
            }

            for (int i = 0; i < PortionRenderers.Length; i++)
            {
                // Kills the previous tween, including an endless blink loop, so only the new fade
                // below runs on this renderer.
                PortionRenderers[i].DOKill();
                // For example, with Remaining 1 and Capacity 3, portions 0 and 1 show when not
                // cooking, and portions 0 through 3 show while cooking.
                PortionRenderers[i].enabled = (i <= pot.Remaining) || (isCooking && !(i > pot.Capacity));
                if (isOnAir && i == pot.Remaining)
                {
                    // A lifted pot dims the portion at index Remaining to half alpha.
                    PortionRenderers[i].DOFade(0.5f, 0.2f);
                }
                else if (BlinkEffect && i > pot.Remaining && isCooking)
                {
                    PortionRenderers[i].color = _transparent;
                    // Starts at half alpha and fades to zero and back forever, until the next
                    // update kills it.
                    PortionRenderers[i].DOFade(0, 1.0f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    PortionRenderers[i].DOFade(1, 0.3f);
                }
            }
        }

        public void OnFillablePotChanged(Entity entity) => UpdateVisuals(entity);

        public void OnDraggableChanged(Entity entity) => UpdateVisuals(entity);
    }
}
