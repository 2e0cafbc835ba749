using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 6 overlaps useCurrency; the cast fails if that type is stored there.
        /// </summary>
        public CompleteFriesEvent completeFriesEvent { get { return (CompleteFriesEvent)GetComponent(6); } }
        public bool hasCompleteFriesEvent { get { return HasComponent(6); } }

        /// <summary>
        /// Both entity references are stored as given.
        /// </summary>
        public Entity AddCompleteFriesEvent(Entity newFriesEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteFriesEvent>(6);
            Comp.FriesEntity = newFriesEntity;
            Comp.MaterialEntity = newMaterialEntity;
            return AddComponent(6, Comp);
        }

        /// <summary>
        /// A new instance replaces the old one, which then goes to the pool.
        /// </summary>
        public Entity ReplaceCompleteFriesEvent(Entity newFriesEntity, Entity newMaterialEntity) {
            var Comp = this.CreateComponent<CompleteFriesEvent>(6);
            Comp.FriesEntity = newFriesEntity;
            Comp.MaterialEntity = newMaterialEntity;
            ReplaceComponent(6, Comp);
            return this;
        }

        public Entity RemoveCompleteFriesEvent() {
            return RemoveComponent(6);
        }
    }
}
