/*
 * Attaches a delayed-order record to an entity: the order's game data, one list per item type it
 * asks for, the time elapsed, extra gold and extra xp amounts, and a link to the customer entity.
 * Add and Replace build a new component from all fifteen arguments and store it at the gameplay
 * DelayOrder index, and Remove clears it.
 */
using Entitas;
using Dralerio.Component.Wave;
using System.Collections.Generic;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// The cast assumes the DelayOrder slot holds a DelayOrderComponent, so check hasDelayOrder
        /// when it may be absent.
        /// </summary>
        public DelayOrderComponent delayOrder { get { return (DelayOrderComponent)GetComponent(GameplayComponentIds.DelayOrder); } }
        public bool hasDelayOrder { get { return HasComponent(GameplayComponentIds.DelayOrder); } }

        public Entity AddDelayOrder(Dralerio.Component.GameData.Order newData, List<SandwichComponent> newSandwiches, List<CholoComponent> newCholoes, List<CakeComponent> newCakes, List<PizzaComponent> newPizzas, List<DrinkType> newDrinks, List<PashmakType> newPashmaks, List<AjilType> newAjils, List<FriedMushromComponent> newFriedMushrooms, List<FriesComponent> newFries, List<SoupComponent> newSoups, float newTimeElapsed, int newExtraGold, int newExtraXp, Entity newCustomer) {
            var Comp = this.CreateComponent<DelayOrderComponent>(GameplayComponentIds.DelayOrder);
            Comp.Data = newData;
            // The ten lists are stored by reference, not copied, so later edits to a list the
            // caller still holds show up in this component.
            Comp.Sandwiches = newSandwiches;
            Comp.Choloes = newCholoes;
            Comp.Cakes = newCakes;
            Comp.Pizzas = newPizzas;
            Comp.Drinks = newDrinks;
            Comp.Pashmaks = newPashmaks;
            Comp.Ajils = newAjils;
            Comp.FriedMushrooms = newFriedMushrooms;
            Comp.Fries = newFries;
            Comp.Soups = newSoups;
            Comp.TimeElapsed = newTimeElapsed;
            Comp.ExtraGold = newExtraGold;
            Comp.ExtraXp = newExtraXp;
            // Customer is kept as the given entity reference, with no check here that it carries a
            // customer component.
            Comp.Customer = newCustomer;
            return AddComponent(GameplayComponentIds.DelayOrder, Comp);
        }

        /// <summary>
        /// Takes the same fifteen values as AddDelayOrder and returns this entity rather than
        /// ReplaceComponent's result.
        /// </summary>
        public Entity ReplaceDelayOrder(Dralerio.Component.GameData.Order newData, List<SandwichComponent> newSandwiches, List<CholoComponent> newCholoes, List<CakeComponent> newCakes, List<PizzaComponent> newPizzas, List<DrinkType> newDrinks, List<PashmakType> newPashmaks, List<AjilType> newAjils, List<FriedMushromComponent> newFriedMushrooms, List<FriesComponent> newFries, List<SoupComponent> newSoups, float newTimeElapsed, int newExtraGold, int newExtraXp, Entity newCustomer) {
            var Comp = this.CreateComponent<DelayOrderComponent>(GameplayComponentIds.DelayOrder);
            Comp.Data = newData;
            Comp.Sandwiches = newSandwiches;
            Comp.Choloes = newCholoes;
            Comp.Cakes = newCakes;
            Comp.Pizzas = newPizzas;
            Comp.Drinks = newDrinks;
            Comp.Pashmaks = newPashmaks;
            Comp.Ajils = newAjils;
            Comp.FriedMushrooms = newFriedMushrooms;
            Comp.Fries = newFries;
            Comp.Soups = newSoups;
            Comp.TimeElapsed = newTimeElapsed;
            Comp.ExtraGold = newExtraGold;
            Comp.ExtraXp = newExtraXp;
            Comp.Customer = newCustomer;
            ReplaceComponent(GameplayComponentIds.DelayOrder, Comp);
            return this;
        }

        public Entity RemoveDelayOrder() {
            return RemoveComponent(GameplayComponentIds.DelayOrder);
        }
    }
}
