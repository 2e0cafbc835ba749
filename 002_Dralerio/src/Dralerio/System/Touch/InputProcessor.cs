/*
 * Turns click and drop events into gameplay request entities. Execute receives entities that
 * gained a click, drag or drop event, dispatches each by type when the level config allows input,
 * and destroys every event entity either way. Clicks and drops check the target's components in a
 * fixed priority order and create at most one request entity before returning.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Component.Wave;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.System.Touch
{
    public class InputProcessor : ISetPool, IInitializeSystem, IMultiReactiveSystem
    {
        private Entitas.Pool _pool;
        public TriggerOnEvent[] triggers { get; private set; }

        public InputProcessor()
        {
        }

        public void SetPool(Entitas.Pool pool)
        {
            _pool = pool;
            triggers = new[]
            {
                GameplayMatcher.ClickEvent.OnEntityAdded(),
                GameplayMatcher.DragEvent.OnEntityAdded(),
                GameplayMatcher.DropEvent.OnEntityAdded()
            };
        }

        public void Initialize()
        {
        }

        public void Execute(List<Entity> entities)
        {
            var levelConfig = _pool.levelSystemConfig;
            foreach (var eventEntity in entities)
            {
                // With input processing off the event is still destroyed below, so it is
                // discarded, not held for later.
                if (levelConfig.EnableInputProcessing)
                {
                    // The else-if order means an entity holding several event components is
                    // handled once, preferring click, then drag, then drop.
                    if (eventEntity.hasClickEvent)
                    {
                        ProcessClick(eventEntity);
                    }
                    else if (eventEntity.hasDragEvent)
                    {
                        ProcessDrag(eventEntity);
                    }
                    else if (eventEntity.hasDropEvent)
                    {
                        ProcessDrop(eventEntity);
                    }
                }
                _pool.DestroyEntity(eventEntity);
            }
        }

        /// <summary>
        /// Only the first matching case applies: a spawner with a material wins over pickable gold,
        /// which wins over a disabled filler; anything else is ignored.
        /// </summary>
        private void ProcessClick(Entity eventEntity)
        {
            var clicked = eventEntity.clickEvent.Entity;
            if (clicked.hasSpawner && clicked.hasMaterial)
            {
                var newMaterialEntity = _pool.CreateEntity();
                // A new MaterialComponent copies Type and ExactType so the spawn event does not
                // hold the clicked entity's own component instance.
                var newMaterial = new MaterialComponent
                {
                    Type = clicked.material.Type,
                    ExactType = clicked.material.ExactType
                };
                newMaterialEntity.AddSpawnMaterialEvent(newMaterial, clicked.spawner.TargetSpotType);
                return;
            }
            
            if (clicked.hasPickableGold)
            {
                _pool.CreateEntity().AddPickGoldEvent(clicked);
                return;
            }
            
            // Clicking a filler that is already enabled does nothing.
            if (clicked.hasFiller && !clicked.filler.Enabled)
            {
                clicked.filler.Enabled = true;
                // Enabled is set on the existing component rather than through a replace call, so
                // the replacement is triggered explicitly by component id.
                clicked.TriggerComponentReplacement(GameplayComponentIds.Filler);
                return;
            }
        }

        private void ProcessDrag(Entity eventEntity)
        {
        }

        private void ProcessDrop(Entity eventEntity)
        {
            // Targets are checked in this order and the first match emits one event; an entity
            // with both sandwich and order components gets only a sandwich-completion event. A
            // target matching none of these gets no event.
            if (eventEntity.dropEvent.Entity.isGarbage)
            {
                _pool.CreateEntity().AddDestroyMaterialEvent(eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.isWarmer)
            {
                _pool.CreateEntity().AddPlaceInWarmerEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasSandwich)
            {
                _pool.CreateEntity().AddCompleteSandwichEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasCholo)
            {
                _pool.CreateEntity().AddCompleteCholoEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasCake)
            {
                _pool.CreateEntity().AddCompleteCakeEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasPizza)
            {
                _pool.CreateEntity().AddCompletePizzaEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasFries)
            {
                _pool.CreateEntity().AddCompleteFriesEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasOrder)
            {
                _pool.CreateEntity().AddSatisfyOrderEvent(eventEntity.dropEvent.Entity, eventEntity.dropEvent.DroppedEntity);
                return;
            }
            if (eventEntity.dropEvent.Entity.hasStove)
            {
                // Argument order is reversed here: dropped entity first, stove second, unlike the
                // events above.
                _pool.CreateEntity().AddPlaceInStoveEvent(eventEntity.dropEvent.DroppedEntity, eventEntity.dropEvent.Entity);
                return;
            }
        }
    }
}
