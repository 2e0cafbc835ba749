using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed fillable-pot Entity.
    /// </summary>
    public interface IFillablePotVisualHandler : IEventSystemHandler {
        void OnFillablePotChanged(Entity entity);
    }
}
