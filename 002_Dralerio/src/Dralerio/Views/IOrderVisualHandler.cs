using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed order Entity.
    /// </summary>
    public interface IOrderVisualHandler : IEventSystemHandler {
        void OnOrderChanged(Entity entity);
    }
}
