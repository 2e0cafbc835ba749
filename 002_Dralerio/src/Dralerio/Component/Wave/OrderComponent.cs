/*
 * Gameplay-pool component for one order: its static order data, the customer entity it belongs to,
 * elapsed time, extra gold and xp, and one list per kind of food item.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Utilities;
using Order = Dralerio.Component.GameData.Order;

namespace Dralerio.Component.Wave
{

    [Pool("Gameplay")]
    public class OrderComponent : IComponent
    {

        public Order Data;
        public Entity Customer;
        public float TimeElapsed;

        public int ExtraGold;
        public int ExtraXp;

        /// <summary>
        /// The constructor arguments are only starting capacities: each list starts empty and grows
        /// past 2 or 3 if more items are added.
        /// </summary>
        public List<SandwichComponent> Sandwiches = new List<SandwichComponent>(2);
        public List<CholoComponent> Choloes = new List<CholoComponent>(2);
        public List<CakeComponent> Cakes = new List<CakeComponent>(2);
        public List<PizzaComponent> Pizzas = new List<PizzaComponent>(2);
        public List<DrinkType> Drinks = new List<DrinkType>(3);
        public List<PashmakType> Pashmaks = new List<PashmakType>(3);
        public List<AjilType> Ajils = new List<AjilType>(3);
        public List<FriedMushromComponent> FriedMushrooms = new List<FriedMushromComponent>(3);
        public List<FriesComponent> Fries = new List<FriesComponent>(2);
        public List<SoupComponent> Soups = new List<SoupComponent>(2);

    }

    /// <summary>
    /// Adds no members; as a separate class it is a distinct component type that carries all of
    /// OrderComponent's fields.
    /// </summary>
    public class DelayOrderComponent : OrderComponent
    {

    }

}
