using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed pickable-gold Entity.
    /// </summary>
    public interface IPickableGoldVisualHandler : IEventSystemHandler {
        void OnPickableGoldChanged(Entity entity);
    }
}
