/*
 * Attaches a FriesComponent holding a potato flag and a set of SauceType values to an entity at
 * the gameplay Fries index. Add and Replace fill a fresh component from both; Replace returns this
 * entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public FriesComponent fries { get { return (FriesComponent)GetComponent(GameplayComponentIds.Fries); } }
        public bool hasFries { get { return HasComponent(GameplayComponentIds.Fries); } }

        public Entity AddFries(bool newHasPotato, HashSet<SauceType> newSauces) {
            var Comp = this.CreateComponent<FriesComponent>(GameplayComponentIds.Fries);
            Comp.HasPotato = newHasPotato;
            // The HashSet is kept by reference, so sauces the caller later adds to that set also
            // appear here, and being a set, each sauce counts once.
            Comp.Sauces = newSauces;
            return AddComponent(GameplayComponentIds.Fries, Comp);
        }

        public Entity ReplaceFries(bool newHasPotato, HashSet<SauceType> newSauces) {
            var Comp = this.CreateComponent<FriesComponent>(GameplayComponentIds.Fries);
            Comp.HasPotato = newHasPotato;
            Comp.Sauces = newSauces;
            ReplaceComponent(GameplayComponentIds.Fries, Comp);
            return this;
        }

        public Entity RemoveFries() {
            return RemoveComponent(GameplayComponentIds.Fries);
        }
    }
}
