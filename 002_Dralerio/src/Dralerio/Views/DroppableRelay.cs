/*
 * Feeds pointer hover and drop callbacks into the linked entity's droppable component, so it
 * records which dragged entity is over it. A drag entering sets Hover and leaving resets to
 * Distant. A drop sets Drop and also creates a drop-event entity in the gameplay pool. The dragged
 * entity is found through the EntityLink on the dragged GameObject.
 */
using Entitas;
using Dralerio.Component.Touch;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    public class DroppableRelay : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IFastPoolItem
    {
        private EntityLink _entityLink;

        public void OnDrop (PointerEventData eventData)
        {
            // No dragged object means nothing real was dropped: the state resets to Distant and no
            // event is created.
            if (eventData.pointerDrag == null)
            {
                _entityLink.Entity.ReplaceDroppable (DropState.Distant, DropType.None, null);
                return;
            }

            // The dragged object must carry an EntityLink whose entity has a draggable component.
            var droppedEntity = eventData.pointerDrag.GetComponent<EntityLink> ().Entity;
            _entityLink.Entity.ReplaceDroppable (DropState.Drop, droppedEntity.draggable.DropType, droppedEntity);

            Pools.sharedInstance.gameplay.CreateEntity ()
                .AddDropEvent (_entityLink.Entity, DropState.Drop, droppedEntity,
                               droppedEntity.draggable.DropType);
        }

        public void OnPointerEnter (PointerEventData eventData)
        {
            if (eventData.pointerDrag == null)
            {
                return;
            }

            if (_entityLink == null || _entityLink.Entity == null || !_entityLink.Entity.isEnabled)
            {
                return;
            }

            var droppedEntity = eventData.pointerDrag.GetComponent<EntityLink> ().Entity;

            // Returns early when already hovering with the same entity and type, so repeated
            // enters don't replace the component again.
            if (_entityLink.Entity.droppable.State == DropState.Hover
                && _entityLink.Entity.droppable.DroppedType == droppedEntity.draggable.DropType
                && _entityLink.Entity.droppable.DroppedEntity == droppedEntity)
            {
                return;
            }

            _entityLink.Entity.ReplaceDroppable (DropState.Hover, droppedEntity.draggable.DropType, droppedEntity);
        }

        public void OnPointerExit (PointerEventData eventData)
        {
            // Already Distant, so there is nothing to reset and no replace happens.
            if (_entityLink.Entity.droppable.State == DropState.Distant)
            {
                return;
            }

            _entityLink.Entity.ReplaceDroppable (DropState.Distant, DropType.None, null);
        }

        private void Awake ()
        {
            _entityLink = GetComponent<EntityLink> ();
        }
        
        public void OnFastInstantiate ()
        {
        }

        public void OnFastDestroy ()
        {
            // Removed on release, as DraggableRelay is.
            Destroy (this);
        }
    }
}
