using Entitas;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 45 holds the spot; the getter throws when it is absent.
        /// </summary>
        public SpotComponent spot { get { return (SpotComponent)GetComponent(45); } }
        public bool hasSpot { get { return HasComponent(45); } }

        /// <summary>
        /// Id, Index and Type are stored as given; no uniqueness is checked here.
        /// </summary>
        public Entity AddSpot(string newId, int newIndex, SpotType newType) {
            var Comp = this.CreateComponent<SpotComponent>(45);
            Comp.Id = newId;
            Comp.Index = newIndex;
            Comp.Type = newType;
            return AddComponent(45, Comp);
        }

        /// <summary>
        /// A new component is created and the old one is pooled with its previous values.
        /// </summary>
        public Entity ReplaceSpot(string newId, int newIndex, SpotType newType) {
            var Comp = this.CreateComponent<SpotComponent>(45);
            Comp.Id = newId;
            Comp.Index = newIndex;
            Comp.Type = newType;
            ReplaceComponent(45, Comp);
            return this;
        }

        public Entity RemoveSpot() {
            return RemoveComponent(45);
        }
    }
}
