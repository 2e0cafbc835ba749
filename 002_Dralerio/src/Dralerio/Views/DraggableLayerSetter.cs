/*
 * Moves every child sprite renderer to the On Air sorting layer while the entity is dragged, and
 * restores each one's original layer when it is back on the table. Renderers and their layers are
 * captured once in Awake, so renderers added later are not switched.
 */
using System.Linq;
using Entitas;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent (typeof (EntityLink))]
    public class DraggableLayerSetter : MonoBehaviour, IDraggableVisualHandler
    {
        private SpriteRenderer[] _spriteRenderers;
        /// <summary>
        /// Index-matched with _spriteRenderers and read back on OnTable.
        /// </summary>
        private string[]         _defaultLayers;

        private const string _onAirLayerName = "On Air";

        private void Awake ()
        {
            _spriteRenderers = GetComponentsInChildren<SpriteRenderer> ();
            _defaultLayers = _spriteRenderers.Select (spriteRenderer => spriteRenderer.sortingLayerName)
                                             .ToArray ();
        }

        public void OnDraggableChanged (Entity entity)
        {
            var draggableComponent = entity.draggable;

            // States other than OnTable and OnAir leave the layers as they are.
            if (draggableComponent.State == Component.Touch.DragState.OnTable)
            {
                for (var i = 0; i < _spriteRenderers.Length; i++)
                {
                    _spriteRenderers[i].sortingLayerName = _defaultLayers[i];
                }
            }
            else if (entity.draggable.State == Component.Touch.DragState.OnAir)
            {
                foreach (var spriteRenderer in _spriteRenderers)
                {
                    spriteRenderer.sortingLayerName = _onAirLayerName;
                }
            }
        }
    }
}
