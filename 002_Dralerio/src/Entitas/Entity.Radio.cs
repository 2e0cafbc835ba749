/*
 * Gives an entity an on/off radio state: one bool, IsOn, stored under GameplayComponentIds.Radio.
 */
using Entitas;
using Dralerio.Component.Equipment;

namespace Entitas {
    public partial class Entity {
        public RadioComponent radio { get { return (RadioComponent)GetComponent(GameplayComponentIds.Radio); } }
        public bool hasRadio { get { return HasComponent(GameplayComponentIds.Radio); } }

        /// <summary>
        /// Entitas rejects Add when a radio component is already present, so toggling an existing
        /// radio goes through ReplaceRadio with the negated IsOn.
        /// </summary>
        public Entity AddRadio(bool newIsOn) {
            var Comp = this.CreateComponent<RadioComponent>(GameplayComponentIds.Radio);
            Comp.IsOn = newIsOn;
            return AddComponent(GameplayComponentIds.Radio, Comp);
        }

        public Entity ReplaceRadio(bool newIsOn) {
            var Comp = this.CreateComponent<RadioComponent>(GameplayComponentIds.Radio);
            Comp.IsOn = newIsOn;
            ReplaceComponent(GameplayComponentIds.Radio, Comp);
            return this;
        }

        /// <summary>
        /// After removal, hasRadio is false and reading radio throws.
        /// </summary>
        public Entity RemoveRadio() {
            return RemoveComponent(GameplayComponentIds.Radio);
        }
    }
}
