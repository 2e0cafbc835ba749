using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed cholo Entity.
    /// </summary>
    public interface ICholoVisualHandler : IEventSystemHandler {
        void OnCholoChanged(Entity entity);
    }
}
