using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed pot Entity.
    /// </summary>
    public interface IPotVisualHandler : IEventSystemHandler {
        void OnPotChanged(Entity entity);
    }
}
