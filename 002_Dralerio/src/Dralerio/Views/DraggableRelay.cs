/*
 * Turns EventSystem drag callbacks on a 2D-collider object into updates of the linked entity's
 * draggable component and into drag events in the gameplay pool. Begin and end each replace the
 * component with a world-space pointer location and create a drag-event entity. Moves in between
 * only update the location. The relay destroys itself once its entity is gone, disabled or without
 * a draggable, or when the pooled object is released.
 */
using Entitas;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    [RequireComponent (typeof (Collider2D))]
    public class DraggableRelay : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IFastPoolItem
    {
        private EntityLink _entityLink;
        private Collider2D _collider2D;

        public void OnBeginDrag (PointerEventData eventData)
        {
            // Collider is off while held so pointer raycasts pass through to the objects beneath
            // it; OnEndDrag turns it back on.
            _collider2D.enabled = false;
            
            const DragState dragState     = DragState.OnAir;
            // Converted through the camera that received the press; only x and y are kept, so the
            // z from ScreenToWorldPoint is dropped.
            var             pressPosition = eventData.pressEventCamera.ScreenToWorldPoint (eventData.position);
            var             location       = new Vec2 {X = pressPosition.x, Y = pressPosition.y};

            // DropType carries over unchanged; only the state and location are replaced.
            _entityLink.Entity.ReplaceDraggable (_entityLink.Entity.draggable.DropType, dragState, location);

            // The event is a new gameplay-pool entity naming the dragged entity and its new state;
            // OnDrag creates no event.
            Pools.sharedInstance.gameplay.CreateEntity ().AddDragEvent (_entityLink.Entity, dragState);
        }

        public void OnDrag (PointerEventData eventData)
        {
            const DragState dragState    = DragState.OnAir;
            var position = eventData.pressEventCamera.ScreenToWorldPoint (eventData.position);
            var location  = new Vec2 {X = position.x, Y = position.y};

            _entityLink.Entity.ReplaceDraggable (_entityLink.Entity.draggable.DropType, dragState, location);
        }

        public void OnEndDrag (PointerEventData eventData)
        {
            _collider2D.enabled = true;
            
            const DragState dragState     = DragState.OnTable;
            var             pressPosition = eventData.pressEventCamera.ScreenToWorldPoint (eventData.position);
            var             location       = new Vec2 {X = pressPosition.x, Y = pressPosition.y};

            _entityLink.Entity.ReplaceDraggable (_entityLink.Entity.draggable.DropType, dragState, location);

            Pools.sharedInstance.gameplay.CreateEntity ().AddDragEvent (_entityLink.Entity, dragState);
        }

        private void Awake ()
        {
            _entityLink = GetComponent<EntityLink> ();
            _collider2D = GetComponent<Collider2D> ();
        }

        /// <summary>
        /// Checked every frame; Destroy(this) removes only this component and leaves the GameObject
        /// in place.
        /// </summary>
        private void Update ()
        {
            if (_entityLink == null || _entityLink.Entity == null || !_entityLink.Entity.isEnabled ||
                !_entityLink.Entity.hasDraggable)
            {
                Destroy (this);
            }
        }

        public void OnFastInstantiate ()
        {
        }

        public void OnFastDestroy ()
        {
            // Removed on release, so a reused object must have the relay added again before it can
            // be dragged.
            Destroy (this);
        }
    }
}
