/*
 * Defines one order in a level: its type, the customer who places it, and the requested items
 * split into one array per food or drink kind. It also holds three time values (tip, total and
 * delay). The constant 3 is exposed to other code as MaxOrderItemsCount.
 */
using System;

namespace Dralerio.Component.GameData
{
    public class Order
    {
        public const int MaxOrderItemsCount = 3;

        /// <summary>
        /// order index in the level
        /// </summary>
        public int Id;

        public OrderType Type;

        public string CustomerId;

        public Dralerio.Component.Material.Compound.SandwichComponent[] Sandwiches;

        public Dralerio.Component.Material.Compound.CholoComponent[] Choloes;

        public Dralerio.Component.Material.Compound.CakeComponent[] Cakes;

        public Dralerio.Component.Material.Compound.PizzaComponent[] Pizzas;

        public Dralerio.Component.Material.DrinkType[] Drinks;

        public Dralerio.Component.Material.PashmakType[] Pashmaks;

        public Dralerio.Component.Material.AjilType[] Ajils;

        public Dralerio.Component.Material.Compound.FriedMushromComponent[] FriedMushrooms;

        public Dralerio.Component.Material.Compound.FriesComponent[] Fries;

        public Dralerio.Component.Material.Compound.SoupComponent[] Soups;

        public float TipTime;

        public float TotalTime;

        public float DelayTime;
    }
}
