using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed occupable-spot Entity.
    /// </summary>
    public interface IOccupableSpotVisualHandler : IEventSystemHandler {
        void OnOccupableSpotChanged(Entity entity);
    }
}
