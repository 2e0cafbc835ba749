using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed ready-fries Entity.
    /// </summary>
    public interface IReadyFriesVisualHandler : IEventSystemHandler {
        void OnReadyFriesChanged(Entity entity);
    }
}
