/*
 * Animates a garbage drop target. Its sprites switch with the droppable state. While the object is
 * enabled, it listens for destroy-material events on the gameplay pool, computes the discarded
 * item's price and shows it as a negative amount with a played animation. The subscription is
 * added in OnEnable and removed in OnDisable.
 */
using DG.Tweening;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Event.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using RTLTMPro;
using UnityEngine;

namespace Dralerio.Views
{
    [global::System.Serializable]
    public class GarbageStateSprite
    {
        public DropState DropState;
        public SpriteRenderer Sprite;
    }

    public class GarbageDropView : LevelDesignNode, IDroppableVisualHandler
    {
        public GarbageStateSprite[] StateSprites;

        public Animator DestroyAnimator;
        public RTLTextMeshPro MoneyText;

        private int _destroyAnimatorPlayHash;

        public override void Init(int stage)
        {
            if (stage != 5) return;

            // Start off with distant sprite
            foreach (GarbageStateSprite stateSprite in StateSprites)
            {
                stateSprite.Sprite.enabled = stateSprite.DropState == DropState.Distant;
            }
            // Cached here, so the trigger hash is only set once stage 5 has run.
            _destroyAnimatorPlayHash = Animator.StringToHash("Play");
        }

        public void OnDroppableChanged(Entity entity)
        {
            foreach (GarbageStateSprite stateSprite in StateSprites)
            {
                // Every entry whose state matches is shown; when nothing matches, all sprites are
                // hidden.
                stateSprite.Sprite.enabled = stateSprite.DropState == entity.droppable.State;
            }
        }

        private void OnEnable()
        {
            Pool gameplayPool = Pools.sharedInstance.gameplay;

            // Fires for each entity that gains a DestroyMaterialEvent; the component passed with
            // it carries the destroyed entity.
            gameplayPool.GetGroup(GameplayMatcher.DestroyMaterialEvent).OnEntityAdded += OnDestroyMaterialEvent;
        }

        private void OnDestroyMaterialEvent(Group group, Entity entity, int index, IComponent component)
        {
            var destroyMaterialEvent = component as DestroyMaterialEvent;

            Entity materialEntity = destroyMaterialEvent.Entity;

            int price = 0;

            if (materialEntity.hasMaterial)
            {
                // Plain materials only count when they are a meal, a potato or cookable extras;
                // any other material returns without showing a price.
                bool isCookableExtras = materialEntity.material.Type == MaterialType.Extras && materialEntity.hasCookable;
                if (materialEntity.material.Type != MaterialType.Meal && materialEntity.material.Type != MaterialType.Potato && !isCookableExtras) return;

                price = materialEntity.material.ComputePrice();
            }
            else if (materialEntity.hasSandwich)
            {
                price = materialEntity.sandwich.ComputePrice();
            }
            else if (materialEntity.hasCholo)
            {
                price = materialEntity.cholo.ComputePrice();
            }
            else if (materialEntity.hasCake)
            {
                price = materialEntity.cake.ComputePrice();
            }
            else if (materialEntity.hasPizza)
            {
                price = materialEntity.pizza.ComputePrice();
            }
            else if (materialEntity.hasFries)
            {
                price = materialEntity.fries.ComputePrice();
            }
            else
            {
                // Entities with none of these food components show nothing.
                return;
            }

            if (price == 0) return;

            // A price of 12 is shown as -12.
            MoneyText.text = (-price).ToString();
            DestroyAnimator.SetTrigger(_destroyAnimatorPlayHash);
        }

        private void OnDisable()
        {
            Pool gameplayPool = Pools.sharedInstance.gameplay;

            // Removing the handler keeps a disabled view from reacting to later destroy events.
            gameplayPool.GetGroup(GameplayMatcher.DestroyMaterialEvent).OnEntityAdded -= OnDestroyMaterialEvent;
        }
    }
}
