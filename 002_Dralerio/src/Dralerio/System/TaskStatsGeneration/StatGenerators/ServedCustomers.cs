/*
 * Updates task stats from each order-satisfied event. The customer's type is first counted as
 * served or lost. Then, for each food category present in the order data, the required amount
 * minus the amount still listed on the order is added to SoldItems under that food's id. Drinks,
 * fries, fried mushrooms, cakes and fandogh each add one difference, while pizzas are tallied
 * separately per type. The method returns true on every path.
 */
using System.Linq;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;

namespace Dralerio.System.TaskStatsGeneration.StatGenerators {
  public class ServedCustomers : ITaskStatGenerator {
    public IMatcher Matcher => GameplayMatcher.OrderSatisfiedEvent;

    public bool OnMatchedEntityChanged(Entity entity, ref TaskStats stats) {
      var ev = entity.orderSatisfiedEvent;
      var order = ev.Entity.order;
      var customer = order.Customer.customer;

      var type = customer.Data.Id;
      // Success and failure share the counting code and differ only in which dictionary they
      // update.
      var dictionary = ev.Success ? stats.ServedCustomersPerType : stats.LostCustomersPerType;
      var sum = 0;
      // A type not yet in the dictionary reads as 0, so its first event stores 1.
      dictionary.TryGetValue(type, out sum);
      dictionary[type] = sum + 1;

      if (order.Data.Drinks != null) {
        var drinkCount = order.Drinks == null ? 0 : order.Drinks.Count;
        // For example, 3 required drinks with 1 still in order.Drinks adds 2. A null order.Drinks
        // counts as 0.
        var diff = order.Data.Drinks.Length - drinkCount;
        // The whole difference is credited to the food id of the first required drink's type,
        // whatever types the other entries have.
        var drinkType = order.Data.Drinks[0];
        var foodId = Constants.Food.GetFoodId(MaterialType.Drink, (int)drinkType);
        var soldCount = 0;
        stats.SoldItems.TryGetValue(foodId, out soldCount);
        stats.SoldItems[foodId] = soldCount + diff;
      }
      if (order.Data.Fries != null) {
        var friesCount = order.Fries == null ? 0 : order.Fries.Count;
        // Fries, mushrooms and cakes follow the same required-minus-listed pattern, each under one
        // fixed food id.
        var diff = order.Data.Fries.Length - friesCount;
        var foodId = Constants.Food.Fries;
        var soldCount = 0;
        stats.SoldItems.TryGetValue(foodId, out soldCount);
        stats.SoldItems[foodId] = soldCount + diff;
      }
      if (order.Data.FriedMushrooms != null) {
        var mushroomCount = order.FriedMushrooms == null ? 0 : order.FriedMushrooms.Count;
        var diff = order.Data.FriedMushrooms.Length - mushroomCount;
        var foodId = Constants.Food.FriedMushroom;
        var soldCount = 0;
        stats.SoldItems.TryGetValue(foodId, out soldCount);
        stats.SoldItems[foodId] = soldCount + diff;
      }
      if (order.Data.Cakes != null) {
        var cakeCount = order.Cakes == null ? 0 : order.Cakes.Count;
        var diff = order.Data.Cakes.Length - cakeCount;
        var foodId = Constants.Food.CakeBase;
        var soldCount = 0;
        stats.SoldItems.TryGetValue(foodId, out soldCount);
        stats.SoldItems[foodId] = soldCount + diff;
      }
      if (order.Data.Ajils != null) {
        // Only Fandogh entries are compared, on both the order and the order data, so other ajil
        // types add nothing.
        var fandoghCount = order.Ajils == null ? 0 : order.Ajils.Count(ajil => ajil == AjilType.Fandogh);
        var requiredFandoghCount = order.Data.Ajils.Count(ajil => ajil == AjilType.Fandogh);
        var diff = requiredFandoghCount - fandoghCount;
        var foodId = Constants.Food.AjilFandogh;
        var soldCount = 0;
        stats.SoldItems.TryGetValue(foodId, out soldCount);
        stats.SoldItems[foodId] = soldCount + diff;
      }
      if (order.Data.Pizzas != null) {
        // Holds a balance per pizza type: +1 for each required pizza, then -1 for each pizza still
        // in order.Pizzas.
        var pizzaCounts = new global::System.Collections.Generic.Dictionary<PizzaType, int>();
        for (var i = 0; i < order.Data.Pizzas.Length; i++) {
          var requiredPizza = order.Data.Pizzas[i];
          var count = 0;
          pizzaCounts.TryGetValue(requiredPizza.Type, out count);
          pizzaCounts[requiredPizza.Type] = count + 1;
        }
        if (order.Pizzas != null) {
          for (var i = 0; i < order.Pizzas.Count; i++) {
            var orderedPizza = order.Pizzas[i];
            pizzaCounts[orderedPizza.Type]--;
          }
        }

        foreach (var keyValuePair in pizzaCounts) {
          // A type whose balance is zero adds nothing, and any other balance is added as it
          // stands. Example: required types A, A, B with one A left in order.Pizzas gives A 1 and
          // B 1, so one sale is added for each type.
          if (keyValuePair.Value == 0) {
            continue;
          }
          var foodId = Constants.Food.GetFoodId(MaterialType.PizzaBread, (int)keyValuePair.Key);
          var soldCount = 0;
          stats.SoldItems.TryGetValue(foodId, out soldCount);
          stats.SoldItems[foodId] = soldCount + keyValuePair.Value;
        }
      }
      return true;
    }
  }
}
