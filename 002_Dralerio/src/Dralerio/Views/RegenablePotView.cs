/*
 * Shows a refilling drink pot as a stack of sprites: one sprite per serving, with the next slot to
 * refill pulsing faintly. Init, at stage 2, activates the sprite set for the drink's food level.
 * UpdateVisuals, reached from both the pot and the drag callbacks, then enables and fades sprites
 * from the pot's capacity and remaining count. Remaining count and drag state are remembered so
 * the spawn and pick sounds play only when those values change.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using System;
using UnityEngine;

namespace Dralerio.Views
{
    [Serializable]
    public class DrinkLevelSprite
    {
        public GameObject RootGameObject;
        /// <summary>
        /// Sprites indexed from zero. UpdateVisuals compares each index with the pot's remaining
        /// count and capacity.
        /// </summary>
        public SpriteRenderer[] Sprites;
    }

    [RequireComponent(typeof(EntityLink))]
    [RequireComponent(typeof(RegenablePot))]
    public class RegenablePotView : LevelDesignNode, IRegenablePotVisualHandler, IDraggableVisualHandler
    {
        public DrinkLevelSprite[] LevelSprites;
        [SoundGroup]
        public string SpawnSound;
        [SoundGroup]
        public string PickSound;


        /// <summary>
        /// Stays null when Init saw no positive level, in which case UpdateVisuals does nothing.
        /// </summary>
        private DrinkLevelSprite _currentLevelSprite;
        /// <summary>
        /// White at half alpha: the start of the pulse on the slot being refilled.
        /// </summary>
        private Color _transparent = new Color(1f, 1f, 1f, .5f);

        /// <summary>
        /// Starts at 0, so a pot whose first update shows any remaining serving plays the spawn
        /// sound.
        /// </summary>
        private int _prevRemaining;
        private Dralerio.Component.Touch.DragState _prevDragState;


        public override void Init(int stage)
        {
            if (stage != 2) return;

            EntityLink entityLink = GetComponent<EntityLink>();
            Entity entity = entityLink.Entity;

            Dralerio.Component.Material.MaterialComponent materialComponent = entity.material;
            string foodId = Constants.Food.GetFoodId(materialComponent.Type, materialComponent.ExactType);
            int level = StatHelper.GetFoodLevel(foodId); 

            for (int i = 0; i < LevelSprites.Length; i++)
            {
                // Only the root for the current level stays active; with level 0 all roots are
                // turned off.
                LevelSprites[i].RootGameObject.SetActive(i == level - 1);
            }


            if (level > 0)
            {
                _currentLevelSprite = LevelSprites[level - 1];
                for (int i = 0; i < _currentLevelSprite.Sprites.Length; i++)
                {
                    // Until the first pot update arrives, only sprite 0 is visible.
                    _currentLevelSprite.Sprites[i].enabled = i <= 0;
                }
            }
        }

        private void UpdateVisuals(Entity entity)
        {
            if (_currentLevelSprite == null) return;

            int capacity = entity.pot.Capacity;
            int remaining = entity.pot.Remaining;

            bool isBeingDragged = entity.hasDraggable && entity.draggable.State == DragState.OnAir;
            for (int i = 0; i < _currentLevelSprite.Sprites.Length; i++)
            {
                // Every sprite's tweens are killed first, so the loop below starts exactly one
                // fade per sprite.
                _currentLevelSprite.Sprites[i].DOKill();
                _currentLevelSprite.Sprites[i].enabled =
                    i <= Mathf.Max(remaining, Mathf.Min(remaining + 1, capacity));

                // While dragged, the sprite at the remaining index dims to half alpha.
                if (isBeingDragged && i == remaining)
                {
                    _currentLevelSprite.Sprites[i].DOFade(.5f, .2f);
                }
                else if (i == remaining + 1 && i <= capacity)
                {
                    _currentLevelSprite.Sprites[i].color = _transparent;
                    _currentLevelSprite.Sprites[i].DOFade(0f, 1f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    _currentLevelSprite.Sprites[i].DOFade(1f, .3f);
                }
            }

            if (remaining != _prevRemaining)
            {
                // Only a rise in the remaining count plays the spawn sound; serving drinks does
                // not. An empty sound name is skipped.
                if (remaining > _prevRemaining && !String.IsNullOrEmpty(SpawnSound))
                {
                    MasterAudio.PlaySound(SpawnSound);
                }

                _prevRemaining = remaining;
            }

            if (entity.hasDraggable)
            {
                Dralerio.Component.Touch.DragState newDragState = entity.draggable.State;
                // The pick sound plays only on the transition into the air; the stored state
                // tracks every change.
                if (newDragState != _prevDragState)
                {
                    if (entity.draggable.State == DragState.OnAir && !String.IsNullOrEmpty(PickSound))
                    {
                        MasterAudio.PlaySound(PickSound);
                    }

                    _prevDragState = entity.draggable.State;
                }
            }
        }

        public void OnRegenablePotChanged(Entity entity)
        {
            UpdateVisuals(entity);
        }

        public void OnDraggableChanged(Entity entity)
        {
            UpdateVisuals(entity);
        }
    }
}
