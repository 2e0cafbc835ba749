/*
 * Stores a customer order on an entity under GameplayComponentIds.Order: the order data, one list
 * per dish family, the elapsed time, extra gold and XP, and the customer entity. Add and Replace
 * share a fifteen-argument signature and copy each argument into a newly created component before
 * attaching it. Any change to the component's fields has to be mirrored in both methods and in
 * their callers. Drinks, pashmaks and ajils are lists of enum values, while the other dish
 * families are lists of component objects.
 */
using Entitas;
using Dralerio.Component.Wave;
using System.Collections.Generic;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public OrderComponent order { get { return (OrderComponent)GetComponent(GameplayComponentIds.Order); } }
        public bool hasOrder { get { return HasComponent(GameplayComponentIds.Order); } }

        /// <summary>
        /// Each of the ten lists has a distinct element type, so misordering them fails to compile.
        /// The trailing ExtraGold and ExtraXp are both int, though, so swapping them is stored
        /// unnoticed.
        /// </summary>
        public Entity AddOrder(Dralerio.Component.GameData.Order newData, List<SandwichComponent> newSandwiches, List<CholoComponent> newCholoes, List<CakeComponent> newCakes, List<PizzaComponent> newPizzas, List<DrinkType> newDrinks, List<PashmakType> newPashmaks, List<AjilType> newAjils, List<FriedMushromComponent> newFriedMushrooms, List<FriesComponent> newFries, List<SoupComponent> newSoups, float newTimeElapsed, int newExtraGold, int newExtraXp, Entity newCustomer) {
            var Comp = this.CreateComponent<OrderComponent>(GameplayComponentIds.Order);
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
            // Customer links the order back to the customer entity that holds it.
            Comp.Customer = newCustomer;
            return AddComponent(GameplayComponentIds.Order, Comp);
        }

        public Entity ReplaceOrder(Dralerio.Component.GameData.Order newData, List<SandwichComponent> newSandwiches, List<CholoComponent> newCholoes, List<CakeComponent> newCakes, List<PizzaComponent> newPizzas, List<DrinkType> newDrinks, List<PashmakType> newPashmaks, List<AjilType> newAjils, List<FriedMushromComponent> newFriedMushrooms, List<FriesComponent> newFries, List<SoupComponent> newSoups, float newTimeElapsed, int newExtraGold, int newExtraXp, Entity newCustomer) {
            var Comp = this.CreateComponent<OrderComponent>(GameplayComponentIds.Order);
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
            // Replace attaches the component whether or not an order is already present, and
            // returns this rather than a value from Entitas.
            ReplaceComponent(GameplayComponentIds.Order, Comp);
            return this;
        }

        public Entity RemoveOrder() {
            return RemoveComponent(GameplayComponentIds.Order);
        }
    }
}
