/*
 * Keeps relay MonoBehaviours on view GameObjects in step with the Clickable, Draggable and
 * Droppable components. Six collectors record entities entering and leaving the
 * View-plus-component groups; during Cleanup each pair is turned into relay removals and
 * additions, then cleared. SetPool must run before Initialize, which builds the collectors, and
 * TearDown clears and deactivates them.
 */
using System.Linq;
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.System.Touch
{
    public class TouchLinkSync : ISetPool, IInitializeSystem, ICleanupSystem, ITearDownSystem
    {
        private Entitas.Pool _pool;
        
        /// <summary>
        /// One added and one removed collector per component, filled between Cleanup calls.
        /// </summary>
        private EntityCollector _clickableAddedCollector;
        private EntityCollector _clickableRemovedCollector;
        private EntityCollector _draggableAddedCollector;
        private EntityCollector _draggableRemovedCollector;
        private EntityCollector _droppableAddedCollector;
        private EntityCollector _droppableRemovedCollector;

        public TouchLinkSync()
        {
            
        }

        public void SetPool(Entitas.Pool pool)
        {
            _pool = pool;
        }

        public void Initialize()
        {
            // Each pair watches the same View-plus-component matcher, one collector for entities
            // entering the group and one for entities leaving it.
            _clickableAddedCollector = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Clickable))
                .CreateCollector(GroupEventType.OnEntityAdded);
            _clickableRemovedCollector = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Clickable))
                .CreateCollector(GroupEventType.OnEntityRemoved);
            _draggableAddedCollector = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Draggable))
                .CreateCollector(GroupEventType.OnEntityAdded);
            _draggableRemovedCollector = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Draggable))
                .CreateCollector(GroupEventType.OnEntityRemoved);
            _droppableAddedCollector = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Droppable))
                .CreateCollector(GroupEventType.OnEntityAdded);
            _droppableRemovedCollector = _pool.GetGroup(Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Droppable))
                .CreateCollector(GroupEventType.OnEntityRemoved);
        }

        private void OnComponentAdded<TView>(Entity entity) where TView : UnityEngine.MonoBehaviour 
        {
            // Skips disabled entities, entities without a view, destroyed GameObjects and those
            // already carrying the relay, so repeated additions never stack duplicate relays.
            if (!entity.isEnabled || !entity.hasView || entity.view.GameObject == null || entity.view.GameObject.GetComponent<TView>() != null)
            {
                return;
            }
            entity.view.GameObject.AddComponent<TView>();
        }

        private void OnComponentRemoved<TView>(Entity entity) where TView : UnityEngine.MonoBehaviour
        {
            // Disabled or viewless entities and destroyed GameObjects are left alone.
            if (!entity.isEnabled || !entity.hasView || entity.view.GameObject == null)
            {
                return;
            }
            Object.Destroy(entity.view.GameObject.GetComponent<TView>());
        }

        public void Cleanup()
        {
            // A droppable newly collected in the Drop state is reset to Distant, DropType.None and
            // null, so the Drop state lasts at most until this cleanup.
            foreach (var entity in _droppableAddedCollector.collectedEntities)
            {
                if (entity.droppable.State == DropState.Drop)
                {
                    entity.ReplaceDroppable(DropState.Distant, DropType.None, null);
                }
            }

            ProcessCollectedEntities<ClickableRelay>(_clickableAddedCollector, _clickableRemovedCollector);
            ProcessCollectedEntities<DraggableRelay>(_draggableAddedCollector, _draggableRemovedCollector);
            ProcessCollectedEntities<DroppableRelay>(_droppableAddedCollector, _droppableRemovedCollector);
        }

        private void ProcessCollectedEntities<TView>(EntityCollector addedCollector, EntityCollector removedCollector) where TView : UnityEngine.MonoBehaviour 
        {
            // Entities that left and re-entered the group since the last Cleanup are skipped here;
            // if Clickable is removed then re-added, no relay is destroyed and the add pass finds
            // the existing relay and does nothing.
            foreach (var entity in removedCollector.collectedEntities.Where(entity => !addedCollector.collectedEntities.Contains(entity)))
            {
                OnComponentRemoved<TView>(entity);
            }
            foreach (var entity in addedCollector.collectedEntities)
            {
                OnComponentAdded<TView>(entity);
            }
            // Both collectors are cleared after processing so each change is handled once.
            addedCollector.ClearCollectedEntities();
            removedCollector.ClearCollectedEntities();
        }

        public void TearDown()
        {
            // Pending changes are discarded rather than applied, and deactivation stops further
            // collection.
            _clickableAddedCollector.ClearCollectedEntities();
            _clickableRemovedCollector.ClearCollectedEntities();
            _draggableAddedCollector.ClearCollectedEntities();
            _draggableRemovedCollector.ClearCollectedEntities();
            _droppableAddedCollector.ClearCollectedEntities();
            _droppableRemovedCollector.ClearCollectedEntities();
            _clickableAddedCollector.Deactivate();
            _clickableRemovedCollector.Deactivate();
            _draggableAddedCollector.Deactivate();
            _draggableRemovedCollector.Deactivate();
            _droppableAddedCollector.Deactivate();
            _droppableRemovedCollector.Deactivate();
        }
    }
}
