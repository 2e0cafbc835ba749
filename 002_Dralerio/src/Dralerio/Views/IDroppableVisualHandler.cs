using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed droppable Entity.
    /// </summary>
    public interface IDroppableVisualHandler : IEventSystemHandler {
        void OnDroppableChanged(Entity entity);
    }
}
