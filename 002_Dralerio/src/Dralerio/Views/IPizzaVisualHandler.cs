using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed pizza Entity.
    /// </summary>
    public interface IPizzaVisualHandler : IEventSystemHandler {
        void OnPizzaChanged(Entity entity);
    }
}
