/*
 * Updates achievement stats from each order-satisfied event. A success adds to the served total
 * and to the count for that customer's type, and a failure adds to the lost total. In both cases,
 * sold drinks grow by the gap between the order's required drinks and its order.Drinks list.
 */
using Entitas;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;

namespace Dralerio.System.AchievementStatsGeneration.StatGenerators {
  public class ServedCustomers : IAchievementStatGenerator {
    public IMatcher Matcher => GameplayMatcher.OrderSatisfiedEvent;

    public bool OnMatchedEntityChanged(Entity entity, ref AchievementStats stats) {
      var ev = entity.orderSatisfiedEvent;
      var order = ev.Entity.order;
      if (ev.Success) {
        stats.TotalServedCustomers++;

        var customer = order.Customer.customer;

        var type = customer.Data.Id;
        var sum = 0;
        // TryGetValue leaves sum at 0 for a type not seen before, so that type's first serving
        // stores 1.
        stats.ServedCustomersPerType.TryGetValue(type, out sum);
        stats.ServedCustomersPerType[type] = sum + 1;
      }
      else {
        stats.TotalLostCustomers++;
      }

      if (order.Data.Drinks != null) {
        var drinkCount = order.Drinks == null ? 0 : order.Drinks.Count;
        // For example, 3 required drinks with 1 still in order.Drinks adds 2. A null order.Drinks
        // counts as 0.
        var diff = order.Data.Drinks.Length - drinkCount;
        stats.TotalSoldDrinks += diff;
      }
      return true;
    }
  }
}
