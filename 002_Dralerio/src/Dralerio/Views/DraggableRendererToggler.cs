/*
 * Shows one of two child hierarchies for a draggable item: the on-table root while it rests and
 * the on-air root while it is dragged.
 */
using Entitas;
using Dralerio.Component.Touch;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    public class DraggableRendererToggler : MonoBehaviour, IDraggableVisualHandler
    {
        public GameObject OnTableRoot;
        public GameObject OnAirRoot;

        private SpriteRenderer[] _onTableRenderers;
        private SpriteRenderer[] _onAirRenderers;

        private void Awake ()
        {
            _onTableRenderers = OnTableRoot.GetComponentsInChildren<SpriteRenderer> ();
            _onAirRenderers   = OnAirRoot.GetComponentsInChildren<SpriteRenderer> ();
        }

        public void OnDraggableChanged (Entity entity)
        {
            // Any state other than OnTable and OnAir leaves both roots inactive.
            OnTableRoot.SetActive(entity.draggable.State == DragState.OnTable);
            OnAirRoot.SetActive(entity.draggable.State == DragState.OnAir);
        }
    }
}
