/*
 * Gives Entity typed access to CookEvent in the GameplayComponentIds slot, which pairs a target
 * entity with a CookingStage.
 */
using Entitas;
using Dralerio.Event.Cooking;
using Dralerio.Component.Cooking;

namespace Entitas {
    public partial class Entity {
        public CookEvent cookEvent { get { return (CookEvent)GetComponent(GameplayComponentIds.CookEvent); } }
        public bool hasCookEvent { get { return HasComponent(GameplayComponentIds.CookEvent); } }

        /// <summary>
        /// The entity reference and stage are stored as passed; Entitas throws if a CookEvent is
        /// already present, so use Replace for repeated stage changes.
        /// </summary>
        public Entity AddCookEvent(Entity newEntity, CookingStage newStage) {
            var Comp = this.CreateComponent<CookEvent>(GameplayComponentIds.CookEvent);
            Comp.Entity = newEntity;
            Comp.Stage = newStage;
            return AddComponent(GameplayComponentIds.CookEvent, Comp);
        }

        /// <summary>
        /// Works whether or not the slot is filled: a new instance replaces any existing one, so
        /// both fields are always passed.
        /// </summary>
        public Entity ReplaceCookEvent(Entity newEntity, CookingStage newStage) {
            var Comp = this.CreateComponent<CookEvent>(GameplayComponentIds.CookEvent);
            Comp.Entity = newEntity;
            Comp.Stage = newStage;
            ReplaceComponent(GameplayComponentIds.CookEvent, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CookEvent is present.
        /// </summary>
        public Entity RemoveCookEvent() {
            return RemoveComponent(GameplayComponentIds.CookEvent);
        }
    }
}
