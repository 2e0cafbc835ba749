using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback that takes the changed cake Entity.
    /// </summary>
    public interface ICakeVisualHandler : IEventSystemHandler {
        void OnCakeChanged(Entity entity);
    }
}
