/*
 * Describes a pizza on an entity under GameplayComponentIds.Pizza: whether it is cooked, its
 * PizzaType, and a set of ExtrasType toppings. Setting it always builds a new component that is
 * filled before it is attached.
 */
using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public PizzaComponent pizza { get { return (PizzaComponent)GetComponent(GameplayComponentIds.Pizza); } }
        public bool hasPizza { get { return HasComponent(GameplayComponentIds.Pizza); } }

        /// <summary>
        /// Extras is a HashSet, so an extra that is added twice is held only once, and the
        /// insertion order carries no meaning.
        /// </summary>
        public Entity AddPizza(bool newCooked, PizzaType newType, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<PizzaComponent>(GameplayComponentIds.Pizza);
            Comp.Cooked = newCooked;
            Comp.Type = newType;
            Comp.Extras = newExtras;
            return AddComponent(GameplayComponentIds.Pizza, Comp);
        }

        /// <summary>
        /// To flip only the cooked flag, pass the existing Type and Extras back together with the
        /// new value, because Replace rewrites all three fields.
        /// </summary>
        public Entity ReplacePizza(bool newCooked, PizzaType newType, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<PizzaComponent>(GameplayComponentIds.Pizza);
            Comp.Cooked = newCooked;
            Comp.Type = newType;
            Comp.Extras = newExtras;
            ReplaceComponent(GameplayComponentIds.Pizza, Comp);
            return this;
        }

        public Entity RemovePizza() {
            return RemoveComponent(GameplayComponentIds.Pizza);
        }
    }
}
