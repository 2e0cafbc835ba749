using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed regenable-pot Entity.
    /// </summary>
    public interface IRegenablePotVisualHandler : IEventSystemHandler {
        void OnRegenablePotChanged(Entity entity);
    }
}
