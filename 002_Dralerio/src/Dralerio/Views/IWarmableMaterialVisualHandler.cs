using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed warmable-material Entity.
    /// </summary>
    public interface IWarmableMaterialVisualHandler : IEventSystemHandler {
        void OnWarmableMaterialChanged(Entity entity);
    }
}
