using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed ready-material Entity.
    /// </summary>
    public interface IReadyMaterialVisualHandler : IEventSystemHandler {
        void OnReadyMaterialChanged(Entity entity);
    }
}
