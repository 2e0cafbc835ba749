using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed cookable Entity.
    /// </summary>
    public interface ICookableVisualHandler : IEventSystemHandler {
        void OnCookableChanged(Entity entity);
    }
}
