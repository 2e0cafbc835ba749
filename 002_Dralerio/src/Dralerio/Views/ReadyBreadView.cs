/*
 * Shows a cooked bread at its food level, with one sprite per table spot while it lies on the
 * table and a single picked-up sprite while it is held. LevelSprites needs exactly one entry for
 * each level that can occur, since it is searched with Single.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    [Serializable]
    public class BreadLevelSprite
    {
        public int Level;
        public Sprite[] SpotSprites;
        public Sprite PickedSprite;
    }

    [RequireComponent(typeof(EntityLink))]
    public class CookedBreadView : MonoBehaviour, IReadyMaterialVisualHandler
    {
        public SpriteRenderer Renderer;
        public BreadLevelSprite[] LevelSprites;

        public void OnReadyMaterialChanged(Entity entity)
        {
            MaterialComponent material = entity.material;

            var foodId = Constants.Food.GetFoodId(material.Type, material.ExactType);
            var level = StatHelper.GetFoodLevel(foodId);
            // The spot index is read before the drag state is checked, so the entity needs
            // placeable and draggable components even while held.
            int spotIndex = entity.placeable.Spot.spot.Index;

            BreadLevelSprite sprites = LevelSprites.Single(levelSprites => levelSprites.Level == level);

            switch (entity.draggable.State)
            {
                case DragState.OnAir:

                    Renderer.sprite = sprites.PickedSprite;

                    break;

                case DragState.OnTable:

                    Renderer.sprite = sprites.SpotSprites[spotIndex];

                    break;

                default:

                    // Any other drag state clears the sprite, which leaves the bread invisible.
                    Renderer.sprite = null;

                    break;
            }
        }
    }
}
