using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed draggable Entity.
    /// </summary>
    public interface IDraggableVisualHandler : IEventSystemHandler {
        void OnDraggableChanged(Entity entity);
    }
}
