/*
 * Gives Entity typed access to CholoComponent in the GameplayComponentIds slot, holding a base, a
 * meal and a set of extras.
 */
using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public CholoComponent cholo { get { return (CholoComponent)GetComponent(GameplayComponentIds.Cholo); } }
        public bool hasCholo { get { return HasComponent(GameplayComponentIds.Cholo); } }

        /// <summary>
        /// Extras is stored by reference, not copied, so a set shared between calls ties those
        /// components together; Entitas throws if the slot is already filled.
        /// </summary>
        public Entity AddCholo(CholoBase newBase, MealType newMeal, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<CholoComponent>(GameplayComponentIds.Cholo);
            Comp.Base = newBase;
            Comp.Meal = newMeal;
            Comp.Extras = newExtras;
            return AddComponent(GameplayComponentIds.Cholo, Comp);
        }

        /// <summary>
        /// Fills or overwrites the slot; every field is passed again because a new instance
        /// replaces the old one.
        /// </summary>
        public Entity ReplaceCholo(CholoBase newBase, MealType newMeal, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<CholoComponent>(GameplayComponentIds.Cholo);
            Comp.Base = newBase;
            Comp.Meal = newMeal;
            Comp.Extras = newExtras;
            ReplaceComponent(GameplayComponentIds.Cholo, Comp);
            return this;
        }

        /// <summary>
        /// Throws if no CholoComponent is present.
        /// </summary>
        public Entity RemoveCholo() {
            return RemoveComponent(GameplayComponentIds.Cholo);
        }
    }
}
