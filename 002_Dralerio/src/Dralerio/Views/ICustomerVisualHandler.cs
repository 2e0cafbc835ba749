using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed customer Entity.
    /// </summary>
    public interface ICustomerVisualHandler : IEventSystemHandler {
        void OnCustomerChanged(Entity entity);
    }
}
