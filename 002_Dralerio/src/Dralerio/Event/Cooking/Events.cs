/*
 * Two Gameplay-pool event components: one pairs an entity with a CookingStage, and the other pairs
 * a cookable entity with the stove entity it is placed in.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Cooking;
using Dralerio.Component.Touch;

namespace Dralerio.Event.Cooking {
    [Pool("Gameplay")]
    public struct CookEvent : IComponent {
        public Entity Entity;
        public CookingStage Stage;
    }

    [Pool("Gameplay")]
    public struct PlaceInStoveEvent : IComponent {
        public Entity CookableEntity;
        public Entity StoveEntity;
    }
}
