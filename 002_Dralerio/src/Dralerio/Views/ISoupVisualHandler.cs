using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed soup Entity.
    /// </summary>
    public interface ISoupVisualHandler : IEventSystemHandler {
        void OnSoupChanged(Entity entity);
    }
}
