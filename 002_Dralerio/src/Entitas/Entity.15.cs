using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 21 holds fries; check hasFries before reading.
        /// </summary>
        public FriesComponent fries { get { return (FriesComponent)GetComponent(21); } }
        public bool hasFries { get { return HasComponent(21); } }

        /// <summary>
        /// The sauce set is stored by reference, not copied, so later edits show through without an
        /// event.
        /// </summary>
        public Entity AddFries(bool newHasPotato, HashSet<SauceType> newSauces) {
            var Comp = this.CreateComponent<FriesComponent>(21);
            Comp.HasPotato = newHasPotato;
            Comp.Sauces = newSauces;
            return AddComponent(21, Comp);
        }

        /// <summary>
        /// The previous instance goes back to the pool after replace listeners have run.
        /// </summary>
        public Entity ReplaceFries(bool newHasPotato, HashSet<SauceType> newSauces) {
            var Comp = this.CreateComponent<FriesComponent>(21);
            Comp.HasPotato = newHasPotato;
            Comp.Sauces = newSauces;
            ReplaceComponent(21, Comp);
            return this;
        }

        public Entity RemoveFries() {
            return RemoveComponent(21);
        }
    }
}
