/*
 * Shows a cooking extras item from its exact extras type, cooking stage and drag state. The table
 * sprite also depends on the spot the item sits on. Cookable-material changes and drag changes
 * both end in OnCookableMaterialChanged, which rebuilds the sprite from the entity's current
 * state. Each lookup uses Single, so every type, and every stage within it, needs exactly one
 * configured entry.
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using UnityEngine;

namespace Dralerio.Views
{
    [Serializable]
    public class CookingExtrasSprite
    {
        public ExtrasType Type;
        /// <summary>
        /// Per stage, SpotSprites[i] is the sprite for table spot i.
        /// </summary>
        public CookingStageSprite[] TableSprites;
        public PickedCookingStageSprite[] PickedSprites;

        [Serializable]
        public class CookingStageSprite
        {
            public CookingStage Stage;
            public Sprite[] SpotSprites;
        }

        [Serializable]
        public class PickedCookingStageSprite
        {
            public CookingStage Stage;
            public Sprite Sprite;
        }
    }

    [RequireComponent(typeof(EntityLink))]
    public class CookingExtrasView : MonoBehaviour, IDraggableVisualHandler, ICookableMaterialVisualHandler
    {
        public SpriteRenderer SpriteRenderer;
        public CookingExtrasSprite[] Sprites;

        [Space]
        public SpriteRenderer SmokeRenderer;

        public void OnCookableMaterialChanged(Entity entity)
        {
            // The generic ExactType number is treated as an ExtrasType value.
            var extrasType = (ExtrasType)entity.material.ExactType;
            CookingStage cookingStage = entity.cookable.Stage;
            // An entity without the draggable component is drawn as if it lies on the table.
            DragState dragState = entity.hasDraggable ? entity.draggable.State : DragState.OnTable;

            // Stays null for any drag state other than OnAir and OnTable, so the renderer then
            // shows nothing.
            Sprite sprite = null;

            switch (dragState)
            {
                case DragState.OnAir:
                {
                    CookingExtrasSprite elements = Sprites.Single(extrasSprite => extrasSprite.Type == extrasType);
                    CookingExtrasSprite.PickedCookingStageSprite pickedSprite = elements.PickedSprites.Single(stageSprite => stageSprite.Stage == cookingStage);

                    sprite = pickedSprite.Sprite;

                    break;
                }

                case DragState.OnTable:
                {
                    // Only the table case reads the spot, so a held item does not need a placeable
                    // spot.
                    int spotIndex = entity.placeable.Spot.spot.Index;
                    CookingExtrasSprite elements = Sprites.Single(extrasSprite => extrasSprite.Type == extrasType);
                    CookingExtrasSprite.CookingStageSprite stageSprite = elements.TableSprites.Single(candidate => candidate.Stage == cookingStage);

                    sprite = stageSprite.SpotSprites[spotIndex];

                    break;
                }
            }

            SpriteRenderer.sprite = sprite;
        }

        public void OnDraggableChanged(Entity entity)
        {
            // A drag change can only redraw when the cookable component exists, because its stage
            // selects the sprite.
            if (entity.hasCookable)
            {
                OnCookableMaterialChanged(entity);
            }
        }
    }
}
