/*
 * Chooses the sprite of a kabab meal from its meal type, cooking stage, the player's level for
 * that food, its spot and whether it is lifted. While a cooked meal sits on the table, it also
 * runs a blinking ready overlay. Drag changes reuse the cooking update, and returning the item to
 * the pool stops the overlay.
 */
using System.Linq;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using UnityEngine;
using static Dralerio.Utilities.Constants;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    public class MealKababView : MonoBehaviour, IDraggableVisualHandler, ICookableMaterialVisualHandler, IFastPoolItem
    {
        public SpriteRenderer SpriteRenderer;
        public SpriteRenderer ReadyRenderer;
        public KababMealSprites[] Sprites;

        [Space] public SpriteRenderer SmokeRenderer;

        public void OnCookableMaterialChanged(Entity entity)
        {
            MealType mealType = (MealType) entity.material.ExactType;
            // Single requires exactly one sprite set per meal type; none or duplicates throw.
            var kababSprites = Sprites.Single(mealSprites => mealSprites.Type == mealType);

            DragState dragState = entity.hasDraggable ? entity.draggable.State : DragState.OnTable;
            string foodId = Food.GetFoodId(MaterialType.Meal, (int) mealType);
            int level = StatHelper.GetFoodLevel(foodId);

            Sprite sprite = null;

            if (dragState == DragState.OnAir)
            {
                // Picked sprites are indexed by level - 1, while table sprites below are matched
                // on their Level field.
                sprite = kababSprites.PickedSprites
                    .Single(stageSprite => stageSprite.Stage == entity.cookable.Stage).LevelSprites[level - 1];

                // Lifting a cooked meal stops and hides its ready blink.
                if (ReadyRenderer.enabled)
                {
                    ReadyRenderer.DOKill();
                    ReadyRenderer.enabled = false;
                }
            }
            else
            {
                int spotIdx = entity.placeable.Spot.spot.Index;

                sprite = kababSprites.TableSprites.Single(levelSprite => levelSprite.Level == level)
                    .CookingSprites
                    .Single(stageSprite => stageSprite.Stage == entity.cookable.Stage).SpotSprites[spotIdx];

                if (entity.cookable.Stage == CookingStage.Cooked)
                {
                    // Only starts the blink when it is off, so repeated cooked updates don't
                    // restart the loop.
                    if (!ReadyRenderer.enabled)
                    {
                        ReadyRenderer.enabled = true;
                        ReadyRenderer.sprite = kababSprites.TableSprites.Single(levelSprite => levelSprite.Level == level)
                            .ReadySprites[spotIdx];
                        ReadyRenderer.color = Color.white;
                        // Fades from opaque to transparent over 0.55 s and back, forever until
                        // killed.
                        ReadyRenderer.DOFade(0, 0.55f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
                    }
                }
                else
                {
                    ReadyRenderer.DOKill();
                    ReadyRenderer.enabled = false;
                }
            }

            SpriteRenderer.sprite = sprite;
        }

        public void OnDraggableChanged(Entity entity)
        {
            // Forwards only when the cookable component exists, since the cooking update reads it.
            if (entity.hasCookable)
            {
                OnCookableMaterialChanged(entity);
            }
        }

        public void OnFastInstantiate()
        {
        }

        public void OnFastDestroy()
        {
            // Clears the blink so a reused instance doesn't start with it enabled, which would
            // also skip restarting it once the meal is cooked.
            ReadyRenderer.DOKill();
            ReadyRenderer.enabled = false;
        }
    }

    [global::System.Serializable]
    public class KababMealSprites
    {
        public MealType Type;
        public LevelSprite[] TableSprites;
        public PickedCookingStageSprite[] PickedSprites;

        [global::System.Serializable]
        public class LevelSprite
        {
            /// <summary>
            /// Matched against the player's food level rather than used as an index.
            /// </summary>
            public int Level;
            public CookingStageSprite[] CookingSprites;
            /// <summary>
            /// Ready overlay sprites, indexed by the entity's spot index.
            /// </summary>
            public Sprite[] ReadySprites;
        }

        [global::System.Serializable]
        public class CookingStageSprite
        {
            public CookingStage Stage;
            public Sprite[] SpotSprites;
        }

        [global::System.Serializable]
        public class PickedCookingStageSprite
        {
            public CookingStage Stage;
            public Sprite[] LevelSprites;
        }
    }
}
