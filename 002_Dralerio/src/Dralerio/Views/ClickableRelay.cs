/*
 * Turns a UI pointer click on this object into a click-event entity in the gameplay pool that
 * points to the linked entity, leaving the handling to whatever systems process those events.
 */
using Entitas;
using Dralerio.Component.Touch;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    [RequireComponent(typeof(EntityLink))]
    public class ClickableRelay : MonoBehaviour, IPointerClickHandler, IFastPoolItem
    {
        EntityLink _entityLink;

        public void OnPointerClick(PointerEventData eventData)
        {
            Pools.sharedInstance.gameplay.CreateEntity().AddClickEvent(_entityLink.Entity);
        }

        void Awake()
        {
            // Cached once, so every click reuses the same link without another lookup.
            _entityLink = GetComponent<EntityLink>();
        }

        public void OnFastInstantiate()
        {
        }

        public void OnFastDestroy()
        {
            // Removes only this component; the GameObject itself stays.
            Destroy(this);
        }
    }
}
