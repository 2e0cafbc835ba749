/*
 * Drives the sprites and animator of a fillable, draggable maker node from the state of its linked
 * entity. Init at stage 2 picks one maker renderer set by equipment level and one food renderer
 * set by food level, and hides every other set. After that, each pot or drag change calls
 * UpdateVisuals, which relies on the renderers Init stored. With no linked entity, all sets are
 * hidden and none are stored.
 */
using DG.Tweening;

using Entitas;

using System;

using UnityEngine;

using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

using Dralerio.Component.Material;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    [RequireComponent(typeof(FillablePot))]
    public class AjilMakerView : LevelDesignNode, IFillablePotVisualHandler, IDraggableVisualHandler
    {
        public bool BlinkEffect;
        public Animator Animator;

        public AjilLevelRenderer[] LevelRenderers;
        public AjilMakerLevelRenderer[] MakerLevelRenderers;

        private AjilLevelRenderer _renderer;
        private AjilMakerLevelRenderer _makerRenderer;

        private const string CookingParameterName = "IsCooking";
        private int _cookingParameterHash;

        /// <summary>
        /// Half-alpha white is the starting colour of the cooking blink fade.
        /// </summary>
        private Color _transparent = new Color(1f, 1f, 1f, 0.5f);

        void Awake()
        {
            // The hash is computed once here, so later updates pass an int instead of the
            // parameter name.
            _cookingParameterHash = Animator.StringToHash(CookingParameterName);
        }

        public override void Init(int stage)
        {
            // Only stage 2 does any work; every other stage returns at once.
            if (stage != 2)
                return;

            var entity = GetComponent<EntityLink>().Entity;
            if (entity == null)
            {
                for (int i = 0; i < MakerLevelRenderers.Length; i++)
                {
                    MakerLevelRenderers[i].Root.SetActive(false);
                }
                for (int i = 0; i < LevelRenderers.Length; i++)
                {
                    LevelRenderers[i].Root.SetActive(false);
                    LevelRenderers[i].PickedRenderer.enabled = false;
                }
                return;
            }

            var materialComponent = entity.material;

            var foodType = (AjilType)materialComponent.ExactType;

            // itemId stays null for any AjilType not listed below.
            string itemId = null;
            switch (foodType)
            {
                case AjilType.Peste:
                    itemId = Constants.Equipment.AjilMakerPeste;
                    break;
                case AjilType.Badoom:
                    itemId = Constants.Equipment.AjilMakerBadoom;
                    break;
                case AjilType.Fandogh:
                    itemId = Constants.Equipment.AjilMakerFandogh;
                    break;
            }

            // Levels are 1-based, so equipment level 2 activates index 1 and deactivates every
            // other root.
            int equipmentLevel = StatHelper.GetEquipmentLevel(itemId);
            for (int i = 0; i < MakerLevelRenderers.Length; i++)
            {
                MakerLevelRenderers[i].Root.SetActive(i == equipmentLevel - 1);
            }

            _makerRenderer = MakerLevelRenderers[equipmentLevel - 1];

            var foodId = Constants.Food.GetFoodId(materialComponent.Type, materialComponent.ExactType);
            int level = StatHelper.GetFoodLevel(foodId);
            for (int i = 0; i < LevelRenderers.Length; i++)
            {
                LevelRenderers[i].Root.SetActive(i == (level - 1));
                LevelRenderers[i].PickedRenderer.enabled = i == (level - 1);
            }
            _renderer = LevelRenderers[level - 1];
        }

        void UpdateVisuals(Entity entity)
        {
            var pot = entity.pot;
            // Holding is true only while the drag state is OnAir; the full sprite is hidden during
            // that time.
            var holding = entity.hasDraggable
                && entity.draggable.State == DragState.OnAir;
            bool isCooking = entity.filler.Enabled;

            if (Animator != null)
                Animator.SetBool(_cookingParameterHash, isCooking);

            _renderer.EmptyRenderer.enabled = pot.Remaining == 0;
            _renderer.FullRenderer.enabled = pot.Remaining > 0 && !holding;

            // Killing the previous looping fade before resetting the colour stops tweens from
            // stacking across updates.
            _renderer.FullRenderer.DOKill(false);
            _renderer.FullRenderer.color = Color.white;
            // While cooking with BlinkEffect on, the full sprite shows even when Remaining is 0 or
            // it is held. Its alpha goes from 0.5 to 0 and back in 1-second steps, looping forever
            // (-1 loops, yoyo).
            if (isCooking && BlinkEffect)
            {
                _renderer.FullRenderer.enabled = true;
                _renderer.FullRenderer.color = _transparent;
                _renderer.FullRenderer.DOFade(0, 1)
                    .SetEase(Ease.InOutCubic)
                    .SetLoops(-1, LoopType.Yoyo);
            }

            _makerRenderer.FillingVfxRenderer.enabled = isCooking;
        }

        /// <summary>
        /// Both callbacks rebuild all visuals from the entity's current state, so the order of
        /// changes does not matter.
        /// </summary>
        public void OnFillablePotChanged(Entity entity) => UpdateVisuals(entity);
        public void OnDraggableChanged(Entity entity) => UpdateVisuals(entity);
    }
}
