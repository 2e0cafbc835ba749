/*
 * Shows a fried mushroom sprite chosen by the player's fried-mushroom food level, the entity's
 * spot and whether it is lifted; both change callbacks share one update.
 */
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    public class FriedMushroomView : MonoBehaviour, IFriedMushroomVisualHandler, IDraggableVisualHandler
    {
        public SpriteRenderer Renderer;
        public LevelSprites[] Levels;

        [global::System.Serializable]
        public class LevelSprites
        {
            public Sprite[] SpotSprites;
            public Sprite PickedSprite;
        }

        private void OnChanged(Entity entity)
        {
            // Read before the visibility check, so the entity needs a placeable spot even when it
            // holds no mushroom.
            int spotIdx = entity.placeable.Spot.spot.Index;
            // Entities without a draggable are treated as on the table.
            DragState dragState = entity.hasDraggable ? entity.draggable.State : DragState.OnTable;

            bool hasMushroom = entity.friedMushrom.HasMushroom;
            Renderer.enabled = hasMushroom;

            if (!hasMushroom) return;

            int level = StatHelper.GetFoodLevel(Constants.Food.FriedMushroom);
            // Levels is indexed from level 1, so level 1 uses Levels[0].
            LevelSprites levelSprites = Levels[level - 1];

            Sprite sprite = null;

            if (dragState == DragState.OnAir)
            {
                sprite = levelSprites.PickedSprite;
            }
            else if (dragState == DragState.OnTable)
            {
                sprite = levelSprites.SpotSprites[spotIdx];
            }

            Renderer.sprite = sprite;
            // Lower spot indices draw on top: spot 0 gets order 3 and spot 2 gets order 1.
            Renderer.sortingOrder = 3 - spotIdx;
        }

        public void OnFriedMushroomChanged(Entity entity) => OnChanged(entity);

        public void OnDraggableChanged(Entity entity) => OnChanged(entity);
    }
}
