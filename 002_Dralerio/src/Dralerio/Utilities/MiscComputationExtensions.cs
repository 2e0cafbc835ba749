/*
 * Counts the total number of items in an order by adding up the sizes of its ten item collections.
 * One overload takes an OrderComponent, whose collections expose Count, and the other takes an
 * Order, whose collections are arrays read by Length.
 */
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Wave;
using UnityEngine;

namespace Dralerio.Utilities
{
    public static class MiscComputationExtensions
    {
        public static int ComputeOrderItemsCount(this OrderComponent order)
        {
            // Null collections count as zero rather than throwing; for example 2 sandwiches, 1
            // drink and every other collection null give 3.
            var result = 0;
            if (order.Sandwiches != null) result += order.Sandwiches.Count;
            if (order.Choloes != null) result += order.Choloes.Count;
            if (order.Cakes != null) result += order.Cakes.Count;
            if (order.Pizzas != null) result += order.Pizzas.Count;
            if (order.Drinks != null) result += order.Drinks.Count;
            if (order.Pashmaks != null) result += order.Pashmaks.Count;
            if (order.Ajils != null) result += order.Ajils.Count;
            if (order.FriedMushrooms != null) result += order.FriedMushrooms.Count;
            if (order.Fries != null) result += order.Fries.Count;
            if (order.Soups != null) result += order.Soups.Count;

            return result;
        }

        public static int ComputeOrderItemsCount(this Order order)
        {
            // Adds up the same ten collections as the OrderComponent overload, so an item kind
            // summed in one overload and not the other would make their totals differ.
            var result = 0;
            if (order.Sandwiches != null) result += order.Sandwiches.Length;
            if (order.Choloes != null) result += order.Choloes.Length;
            if (order.Cakes != null) result += order.Cakes.Length;
            if (order.Pizzas != null) result += order.Pizzas.Length;
            if (order.Drinks != null) result += order.Drinks.Length;
            if (order.Pashmaks != null) result += order.Pashmaks.Length;
            if (order.Ajils != null) result += order.Ajils.Length;
            if (order.FriedMushrooms != null) result += order.FriedMushrooms.Length;
            if (order.Fries != null) result += order.Fries.Length;
            if (order.Soups != null) result += order.Soups.Length;

            return result;
        }
    }
}
