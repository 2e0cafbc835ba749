using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed delay-order Entity.
    /// </summary>
    public interface IDelayOrderVisualHandler : IEventSystemHandler {
        void OnDelayOrderChanged(Entity entity);
    }
}
