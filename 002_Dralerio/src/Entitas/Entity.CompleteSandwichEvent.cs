/*
 * Gives Entity typed access to CompleteSandwichEvent in the GameplayComponentIds slot, which pairs
 * a sandwich entity with a material entity.
 */
using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public CompleteSandwichEvent completeSandwichEvent { get { return (CompleteSandwichEvent)GetComponent(GameplayComponentIds.CompleteSandwichEvent); } }
        public bool hasCompleteSandwichEvent { get { return HasComponent(GameplayComponentIds.CompleteSandwichEvent); } }

        /// <summary>
        /// The first argument goes to SandwichEntity and the second to MaterialEntity; both have
        /// the same type, so a swapped pair cannot be caught, and null is accepted for either.
        /// </summary>
        public Entity AddCompleteSandwichEvent(Entity newSandwichEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteSandwichEvent>(GameplayComponentIds.CompleteSandwichEvent);
            Comp.SandwichEntity = newSandwichEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(GameplayComponentIds.CompleteSandwichEvent, Comp);
        }

        /// <summary>
        /// Fills or overwrites the slot with a new instance, so it suits code that may see a
        /// completion more than once on one entity, where Add would throw.
        /// </summary>
        public Entity ReplaceCompleteSandwichEvent(Entity newSandwichEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteSandwichEvent>(GameplayComponentIds.CompleteSandwichEvent);
            Comp.SandwichEntity = newSandwichEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(GameplayComponentIds.CompleteSandwichEvent, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CompleteSandwichEvent is present.
        /// </summary>
        public Entity RemoveCompleteSandwichEvent() {
            return RemoveComponent(GameplayComponentIds.CompleteSandwichEvent);
        }
    }
}
