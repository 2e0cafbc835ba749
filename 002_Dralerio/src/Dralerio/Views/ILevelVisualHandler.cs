using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed level Entity.
    /// </summary>
    public interface ILevelVisualHandler : IEventSystemHandler {
        void OnLevelChanged(Entity entity);
    }
}
