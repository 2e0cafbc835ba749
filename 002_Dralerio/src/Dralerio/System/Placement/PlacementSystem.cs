/*
 * Keeps spot occupancy and the scene hierarchy in step with Placeable components. Handlers on the
 * Placeable group mark a spot's Occupable as held by an entity when it is placed and as free when
 * it leaves. In Entitas, replacing a component raises both removed and added, so a move frees the
 * old spot and takes the new one. Two collectors gather entities that gain or lose Placeable
 * together with View. In Cleanup, their GameObjects are reparented under the spot's view or
 * detached, and then the collectors are cleared. The handlers are registered in Initialize and
 * removed in TearDown.
 */
using Entitas;
using System.Linq;

using UnityEngine;


namespace Dralerio.System.Placement
{
    public class PlacementSystem : ISetPool, IInitializeSystem, ICleanupSystem, ITearDownSystem
    {
        private Pool _pool;
        private EntityCollector _addedPlaceableNodes;
        private EntityCollector _removedPlaceableNodes;

        public void SetPool(Pool pool) {
            _pool = pool;
        }

        /// <summary>
        /// The handler receives the previous Placeable component, so the spot freed is the one the
        /// entity left.
        /// </summary>
        private void OnOnEntityRemoved(Group group,
                                       Entity entity,
                                       int index,
                                       IComponent component) {
            Dralerio.Component.Placement.PlaceableComponent placeable = (component as Dralerio.Component.Placement.PlaceableComponent);

            // Spots without Occupable are not tracked, so nothing happens for them.
            if (!placeable.Spot.hasOccupable) { return; }
            placeable.Spot.ReplaceOccupable(false, null);
        }

        private void OnOnEntityAdded(Group group, 
                                     Entity entity, 
                                     int index, 
                                     IComponent component) {
            Dralerio.Component.Placement.PlaceableComponent placeable = (component as Dralerio.Component.Placement.PlaceableComponent);

            if (!placeable.Spot.hasOccupable) { return; }
            placeable.Spot.ReplaceOccupable(true, entity);
        }

        public void Initialize() {
            // Both collectors watch the same Placeable-and-View group. A replaced Placeable shows
            // up in both of them.
            _addedPlaceableNodes = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.Placeable,
                                                                GameplayMatcher.View))
                                        .CreateCollector(GroupEventType.OnEntityAdded);
            _removedPlaceableNodes = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.Placeable,
                                                                GameplayMatcher.View))
                                        .CreateCollector(GroupEventType.OnEntityRemoved);

            _pool.GetGroup(GameplayMatcher.Placeable).OnEntityAdded += OnOnEntityAdded;
            _pool.GetGroup(GameplayMatcher.Placeable).OnEntityRemoved += OnOnEntityRemoved;


        }

        public void Cleanup() {
            // Entities that left the group are detached from their parent, unless they also appear
            // as added. That excludes moved entities, which are handled by the next loop.
            foreach (Entity changedPlaceableNode in _removedPlaceableNodes
                                            .collectedEntities
                                            .Where(entity => entity.hasView &&
                                                             entity.view.GameObject != null &&
                                                             !_addedPlaceableNodes.collectedEntities.Contains(entity)))
                if (changedPlaceableNode.view.GameObject.transform != null)
                    changedPlaceableNode.view.GameObject.transform.SetParent(null);

            foreach (Entity changedPlaceableNode in _addedPlaceableNodes
                                            .collectedEntities
                                            .Where(entity => entity.hasView && entity.view.GameObject != null))
            {
                Transform parent;
                // When the spot has no view, the GameObject is parented to the scene root.
                if (!changedPlaceableNode.placeable.Spot.hasView) {
                    parent = null;
                } else {
                    parent = changedPlaceableNode.placeable.Spot.view.GameObject.transform;
                }
               
                // Passing false keeps the local transform, so the view sits at its local offset
                // under the spot. Entities already under the right parent are left alone.
                if (parent != changedPlaceableNode.view.GameObject.transform.parent)
                    changedPlaceableNode.view.GameObject.transform.SetParent(parent, false);
            }

            // The collectors are cleared each frame, so every change is handled once.
            _addedPlaceableNodes.ClearCollectedEntities();
            _removedPlaceableNodes.ClearCollectedEntities();
        }

        public void TearDown()
        {
            // These unsubscribe the handlers added in Initialize.
            _pool.GetGroup(GameplayMatcher.Placeable).OnEntityAdded -= OnOnEntityAdded;
            _pool.GetGroup(GameplayMatcher.Placeable).OnEntityRemoved -= OnOnEntityRemoved;
        }
    }
}
