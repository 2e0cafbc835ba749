using Entitas;
using UnityEngine.EventSystems;

namespace Dralerio.Views {
    /// <summary>
    /// Unity event-system handler with one callback for a changed fried-mushroom Entity.
    /// </summary>
    public interface IFriedMushroomVisualHandler : IEventSystemHandler {
        void OnFriedMushroomChanged(Entity entity);
    }
}
