using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 33 holds the pizza; a missing component throws on get.
        /// </summary>
        public PizzaComponent pizza { get { return (PizzaComponent)GetComponent(33); } }
        public bool hasPizza { get { return HasComponent(33); } }

        /// <summary>
        /// Extras is stored by reference; all three fields are set to clear pooled values.
        /// </summary>
        public Entity AddPizza(bool newCooked, PizzaType newType, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<PizzaComponent>(33);
            Comp.Cooked = newCooked;
            Comp.Type = newType;
            Comp.Extras = newExtras;
            return AddComponent(33, Comp);
        }

        /// <summary>
        /// Builds a fresh pizza component; the old one is pooled and may later come back to another
        /// entity.
        /// </summary>
        public Entity ReplacePizza(bool newCooked, PizzaType newType, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<PizzaComponent>(33);
            Comp.Cooked = newCooked;
            Comp.Type = newType;
            Comp.Extras = newExtras;
            ReplaceComponent(33, Comp);
            return this;
        }

        public Entity RemovePizza() {
            return RemoveComponent(33);
        }
    }
}
