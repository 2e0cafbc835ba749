/*
 * Shows a pashmak machine whose equipment model and portion sprites match the player's saved
 * levels, then tracks the pot entity. Init acts only at stage 2: it activates the level objects
 * and stores the portion renderer set for the current food level. UpdateVisuals reads that stored
 * set, so it relies on Init having found a linked entity. Pot and drag notifications both run
 * UpdateVisuals, which sets the cooking animator flag and shows, fades or blinks each portion
 * sprite. Those choices depend on the pot's remaining amount and capacity, whether it is filling,
 * and whether it is lifted.
 */
using System;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    /// <summary>
    /// Sprites for one pashmak food level; Root is toggled as a whole and PickedRenderer along with
    /// it.
    /// </summary>
    [Serializable]
    public class PashmakLevelRenderer
    {
        public GameObject Root;
        public SpriteRenderer[] PortionRenderers;
        public SpriteRenderer PickedRenderer;
    }

    public class PashmakerView : LevelDesignNode, IFillablePotVisualHandler, IDraggableVisualHandler
    {
        private const int PopulateFoodEquipmentStage = 2;

        public bool BlinkEffect;
        public Animator Animator;
        public PashmakLevelRenderer[] PashmakLevelRenderers;
        public GameObject[] PashmakerLevels;

        private PashmakLevelRenderer _renderer;
        private const string CookingParameterName = "IsCooking";
        /// <summary>
        /// Hash cached in Awake so Animator.SetBool avoids a string lookup on each update.
        /// </summary>
        private int _cookingParameterHash;
        /// <summary>
        /// White at half alpha, used as the starting color of a blink before it fades to zero.
        /// </summary>
        private Color _transparent = new Color(1, 1, 1, 0.5f);

        private void Awake()
        {
            _cookingParameterHash = Animator.StringToHash(CookingParameterName);
        }

        public override void Init(int stage)
        {
            if (stage != PopulateFoodEquipmentStage)
                return;

            Entity potEntity = GetComponent<EntityLink>().Entity;

            // With no linked entity, every level object and renderer set is hidden and _renderer
            // stays unset.
            if (potEntity == null)
            {
                for (int i = 0; i < PashmakerLevels.Length; i++)
                {
                    PashmakerLevels[i].SetActive(false);
                }
                for (int i = 0; i < PashmakLevelRenderers.Length; i++)
                {
                    PashmakLevelRenderers[i].Root.SetActive(false);
                    PashmakLevelRenderers[i].PickedRenderer.enabled = false;
                }
                return;
            }

            int equipmentLevel = StatHelper.GetEquipmentLevel(Constants.Equipment.Pashmaker);

            for (int i = 0; i < PashmakerLevels.Length; i++)
            {
                // Levels are 1-based: equipment level 2 activates index 1 only, and a level of 0
                // or above the array length activates none.
                PashmakerLevels[i].SetActive(i == equipmentLevel - 1);
            }

            int pashmakLevel = StatHelper.GetFoodLevel(Constants.Food.Pashmak);

            for (int i = 0; i < PashmakLevelRenderers.Length; i++)
            {
                PashmakLevelRenderers[i].Root.SetActive(i == pashmakLevel - 1);
                PashmakLevelRenderers[i].PickedRenderer.enabled = i == pashmakLevel - 1;
            }

            // Same 1-based mapping, so food level 1 stores element 0.
            _renderer = PashmakLevelRenderers[pashmakLevel - 1];
        }

        private void UpdateVisuals(Entity entity)
        {
            PotComponent pot = entity.pot;
            bool picked = entity.hasDraggable && entity.draggable.State == DragState.OnAir;
            bool cooking = entity.filler.Enabled;

            if (Animator != null)
            {
                Animator.SetBool(_cookingParameterHash, cooking);
            }

            for (int i = 0; i < _renderer.PortionRenderers.Length; i++)
            {
                // Killing first stops looping blink tweens from an earlier call before new tweens
                // start.
                _renderer.PortionRenderers[i].DOKill();
                // Example with Remaining 1 and Capacity 3: when not cooking, indices 0 and 1 show;
                // when cooking, indices 0 through 3 show.
                _renderer.PortionRenderers[i]
                    .enabled = i <= pot.Remaining || ((cooking) && (i <= pot.Capacity));

                if (picked)
                {
                    // While the pot is lifted, the sprite at index Remaining fades to half alpha
                    // over 0.2 s.
                    if (i == pot.Remaining)
                        _renderer.PortionRenderers[i]
                            .DOFade(0.5f, .2f);
                    else if (BlinkEffect && i > pot.Remaining && cooking)
                    {
                        // If BlinkEffect is on, slots above Remaining blink endlessly between half
                        // alpha and clear while the pot is filling.
                        _renderer.PortionRenderers[i].color = _transparent;
                        _renderer.PortionRenderers[i]
                            .DOFade(0f, 1f)
                            .SetEase(Ease.InOutCubic)
                            .SetLoops(-1, LoopType.Yoyo);
                    }
                    else
                        _renderer.PortionRenderers[i]
                            .DOFade(1f, 0.3f);
                }
                else if (BlinkEffect && i > pot.Remaining && cooking)
                {
                    _renderer.PortionRenderers[i].color = _transparent;
                    _renderer.PortionRenderers[i]
                        .DOFade(0f, 1f)
                        .SetEase(Ease.InOutCubic)
                        .SetLoops(-1, LoopType.Yoyo);
                }
                else
                    _renderer.PortionRenderers[i]
                        .DOFade(1f, 0.3f);
            }
        }

        public void OnFillablePotChanged(Entity entity)
        {
            UpdateVisuals(entity);
        }

        public void OnDraggableChanged(Entity entity)
        {
            UpdateVisuals(entity);
        }
    }
}
