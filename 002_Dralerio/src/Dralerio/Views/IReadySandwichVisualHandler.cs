using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed ready-sandwich Entity.
    /// </summary>
    public interface IReadySandwichVisualHandler : IEventSystemHandler {
        void OnReadySandwichChanged(Entity entity);
    }
}
