/*
 * Sets a pot's sprite, collider shape and pick sound from the material of its entity and the food
 * level for that material. OnPotChanged looks up the PotSprite matching the material's type and
 * exact type, picks the level's sprite pair, and shows the table or dragged sprite according to
 * the drag state. The previous drag state is kept so the pick sound plays once per lift; pooling
 * resets it.
 */
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Dralerio.Views
{
    [Serializable]
    public class PotLevelSprites
    {
        /// <summary>
        /// Shown while the pot is on the table.
        /// </summary>
        public Sprite OnTableSprite;
        /// <summary>
        /// Shown while the pot is dragged in the air.
        /// </summary>
        public Sprite DraggedSprite;
    }

    [Serializable]
    public class PotSprite
    {
        public Dralerio.Component.Material.MaterialType MaterialType;
        public int MaterialExactType;
        /// <summary>
        /// Indexed by food level minus one.
        /// </summary>
        public PotLevelSprites[] Sprites;
        /// <summary>
        /// A template collider: only its size and offset are copied onto the pot's own
        /// BoxCollider2D.
        /// </summary>
        public BoxCollider2D Collider;
        [Header("Sound")]
        [SoundGroup]
        public string PickSound;
    }

    [RequireComponent(typeof(EntityLink))]
    public class PotView : MonoBehaviour, IPotVisualHandler, IFastPoolItem
    {
        public SpriteRenderer SpriteRenderer;
        public PotSprite[] Sprites;
        private DragState _prevDragState;

        public void OnPotChanged(Entity entity)
        {
            // The entry must match both the material type and the exact type.
            PotSprite potSprite = Sprites.FirstOrDefault(potSprite =>
                potSprite.MaterialType == entity.material.Type && potSprite.MaterialExactType == entity.material.ExactType);

            string foodId = Constants.Food.GetFoodId(entity.material.Type, entity.material.ExactType);
            int level = StatHelper.GetFoodLevel(foodId);
            PotLevelSprites levelSprites = potSprite.Sprites[level - 1];

            BoxCollider2D collider2D = GetComponent<BoxCollider2D>();
            // Copying size and offset gives each material its own touch area without swapping
            // components.
            collider2D.size = potSprite.Collider.size;
            collider2D.offset = potSprite.Collider.offset;

            // For any other drag state the sprite is left unchanged.
            if (entity.draggable.State == DragState.OnTable)
            {
                SpriteRenderer.sprite = levelSprites.OnTableSprite;
            }
            else if (entity.draggable.State == DragState.OnAir)
            {
                SpriteRenderer.sprite = levelSprites.DraggedSprite; 
            }

            DragState newState = entity.draggable.State;
            // The sound plays only on a transition into the air, not on every update while the pot
            // is held.
            if (_prevDragState != newState)
            {
                if (newState == DragState.OnAir)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(potSprite.PickSound);
                }
                _prevDragState = newState;
            }
        }

        public void OnFastInstantiate()
        {
            // A reused pool instance starts as if on the table, so its first lift plays the pick
            // sound.
            _prevDragState = DragState.OnTable;
        }

        public void OnFastDestroy()
        {
        }
    }
}
