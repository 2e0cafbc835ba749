using Entitas;
using Dralerio.Component.Equipment;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 38 holds the radio; the getter throws when it is absent, so check hasRadio first.
        /// </summary>
        public RadioComponent radio { get { return (RadioComponent)GetComponent(38); } }
        public bool hasRadio { get { return HasComponent(38); } }

        /// <summary>
        /// IsOn must be set here because a pooled RadioComponent keeps its previous state.
        /// </summary>
        public Entity AddRadio(bool newIsOn) {
            var Comp = this.CreateComponent<RadioComponent>(38);
            Comp.IsOn = newIsOn;
            return AddComponent(38, Comp);
        }

        public Entity ReplaceRadio(bool newIsOn) {
            var Comp = this.CreateComponent<RadioComponent>(38);
            Comp.IsOn = newIsOn;
            ReplaceComponent(38, Comp);
            return this;
        }

        public Entity RemoveRadio() {
            return RemoveComponent(38);
        }
    }
}
