using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler that is notified with a changed cookable-material Entity.
    /// </summary>
    public interface ICookableMaterialVisualHandler : IEventSystemHandler {
        void OnCookableMaterialChanged(Entity entity);
    }
}
