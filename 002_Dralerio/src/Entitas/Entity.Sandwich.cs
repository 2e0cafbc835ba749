/*
 * Entitas accessors for a sandwich on a gameplay entity. sandwich casts the stored component and
 * hasSandwich tests its index. Add, Replace and Remove each fill a fresh component from
 * CreateComponent and hand it to the entity under GameplayComponentIds.Sandwich.
 */
using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public SandwichComponent sandwich { get { return (SandwichComponent)GetComponent(GameplayComponentIds.Sandwich); } }
        public bool hasSandwich { get { return HasComponent(GameplayComponentIds.Sandwich); } }

        public Entity AddSandwich(MealType newMeal, SauceType newSauce, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<SandwichComponent>(GameplayComponentIds.Sandwich);
            Comp.Meal = newMeal;
            Comp.Sauce = newSauce;
            // Only the reference is stored, so the component and the caller share one HashSet.
            // Changing that set afterwards changes this sandwich without any ReplaceSandwich call.
            Comp.Extras = newExtras;
            return AddComponent(GameplayComponentIds.Sandwich, Comp);
        }

        public Entity ReplaceSandwich(MealType newMeal, SauceType newSauce, HashSet<ExtrasType> newExtras) {
            var Comp = this.CreateComponent<SandwichComponent>(GameplayComponentIds.Sandwich);
            Comp.Meal = newMeal;
            Comp.Sauce = newSauce;
            Comp.Extras = newExtras;
            ReplaceComponent(GameplayComponentIds.Sandwich, Comp);
            return this;
        }

        public Entity RemoveSandwich() {
            return RemoveComponent(GameplayComponentIds.Sandwich);
        }
    }
}
