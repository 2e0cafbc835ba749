/*
 * Resolves each SatisfyOrderEvent, which pairs a delivered item entity with an order entity.
 * Plated dishes are matched against the order's matching list with a per-type structural
 * comparison; the first equal entry is removed and the item entity destroyed. Drink, pashmak and
 * ajil pots remove one matching enum value and give up one portion, while the pot entity stays.
 * Consumable pots always count, use up a portion, store the new count and add extra gold and XP to
 * the order. Each match shortens the order's elapsed time and re-raises its Order trigger. After
 * an event, a computed price of zero raises OrderSatisfiedEvent with true. All event entities are
 * destroyed at the end.
 */
using System.Linq;
using Entitas;
using Dralerio.Component.Wave;
using Dralerio.Event.Material;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.System.Wave
{
    public class OrderSatisfactionSystem : ISetPool, IReactiveSystem
    {
        /// <summary>
        /// Also read for level data in ExtendTime, so it must be the pool that holds the level
        /// component.
        /// </summary>
        Pool _pool;

        /// <summary>
        /// Created in SetPool, which has to run before the system reacts.
        /// </summary>
        public TriggerOnEvent trigger { get; private set;  }

        public void SetPool(Pool pool)
        {
            _pool = pool;

            trigger = GameplayMatcher.SatisfyOrderEvent.OnEntityAdded();
        }

        /// <summary>
        /// Gives the customer more patience by taking OvertimeExtension off the elapsed time,
        /// floored at zero: elapsed 8 with an extension of 3 becomes 5, elapsed 2 becomes 0.
        /// </summary>
        void ExtendTime(OrderComponent order)
        {
            // Ignore if order is not monetize

            if (order.ComputePrice() == 0) return;

            order.TimeElapsed = Mathf.Max(0, order.TimeElapsed - _pool.level.Data.OvertimeExtension);
        }

        /// <summary>
        /// Extras match only when both are null or both hold the same elements under SetEquals, so
        /// their order does not matter; an empty set and null do not match.
        /// </summary>
        bool SandwichEquals(SandwichComponent a, SandwichComponent b)
        {
            var extrasEquality = a.Extras == null && b.Extras == null
                                 || a.Extras != null && b.Extras != null && a.Extras.SetEquals(b.Extras);

            return a.Meal == b.Meal
                   && extrasEquality
                   && a.Sauce == b.Sauce;
        }

        /// <summary>
        /// Same null-or-SetEquals rule for extras, plus equal meal and base.
        /// </summary>
        bool CholoEquals(CholoComponent a, CholoComponent b)
        {
            var extrasEquality = a.Extras == null && b.Extras == null
                                 || a.Extras != null && b.Extras != null && a.Extras.SetEquals(b.Extras);

            return a.Meal == b.Meal
                   && a.Base == b.Base
                   && extrasEquality;
        }

        /// <summary>
        /// Fruits follow the null-or-SetEquals rule; base presence, cooked state, type and dressing
        /// must all be equal.
        /// </summary>
        bool CakeEquals(CakeComponent a, CakeComponent b)
        {
            var fruitsEquality = a.Fruits == null && b.Fruits == null
                ||  (a.Fruits != null && b.Fruits != null && a.Fruits.SetEquals(b.Fruits));


            return (a.HasBase == b.HasBase)
                && (a.Cooked == b.Cooked)
                &&(a.Type == b.Type)
                &&(a.Dressing == b.Dressing)
                &&fruitsEquality;
        }

        /// <summary>
        /// Cooked state and type must be equal and extras follow the null-or-SetEquals rule.
        /// </summary>
        bool PizzaEquals(PizzaComponent a, PizzaComponent b)
        {
            var extrasEquality = a.Extras == null && b.Extras == null
                                 || a.Extras != null && b.Extras != null && a.Extras.SetEquals(b.Extras);

            return a.Cooked == b.Cooked &&
                a.Type == b.Type
                   && extrasEquality;
        }

        /// <summary>
        /// Sauces follow the null-or-SetEquals rule, and potato presence must be equal.
        /// </summary>
        bool FriesEqual(FriesComponent a, FriesComponent b)
        {
            var sauceEquality = a.Sauces == null && b.Sauces == null
                                || a.Sauces != null && b.Sauces != null && a.Sauces.SetEquals(b.Sauces);

            return a.HasPotato == b.HasPotato
                && sauceEquality;
        }

        /// <summary>
        /// Soups are compared on HasSoup alone.
        /// </summary>
        bool SoupEqual(SoupComponent a, SoupComponent b)
        {
            return a.HasSoup == b.HasSoup;
        }

        /// <summary>
        /// Fried mushrooms are compared on HasMushroom alone.
        /// </summary>
        bool FriedMushroomEqual(FriedMushromComponent a, FriedMushromComponent b)
        {
            return a.HasMushroom == b.HasMushroom;
        }

        /// <summary>
        /// Branches are tried in order and only the first that fits the item is used, so an item
        /// with several dish components is judged by the earliest one.
        /// </summary>
        public void Execute(global::System.Collections.Generic.List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                // Check satisfaction of each plate

                var satisfyOrderEvent = entity.satisfyOrderEvent;
                var itemEntity = satisfyOrderEvent.ItemEntity;
                var orderEntity = satisfyOrderEvent.OrderEntity;
                var order = orderEntity.order;

                // For dish branches a missing list or no equal entry skips to the next event,
                // which also skips the price check; the item stays and the event is still
                // destroyed below.
                if (itemEntity.hasSandwich)
                {
                    if (order.Sandwiches == null) continue;

                    // Only the first equal entry is removed, so an order asking for two identical
                    // sandwiches needs two deliveries.
                    var component = order.Sandwiches.FirstOrDefault(sandwich => SandwichEquals(sandwich, itemEntity.sandwich));
                    if (component == null) continue;

                    order.Sandwiches.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    // The plate is used up once it fills an order line.
                    _pool.DestroyEntity(itemEntity);
                }
                else if (itemEntity.hasCholo)
                {
                    if (order.Choloes == null) continue;

                    var component = order.Choloes.FirstOrDefault(cholo => CholoEquals(cholo, itemEntity.cholo));
                    if (component == null) continue;

                    order.Choloes.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    _pool.DestroyEntity(itemEntity);
                }
                else if (itemEntity.hasCake)
                {
                    if (order.Cakes == null) continue;

                    var component = order.Cakes.FirstOrDefault(cake => CakeEquals(cake, itemEntity.cake));
                    if (component == null) continue;

                    order.Cakes.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    _pool.DestroyEntity(itemEntity);
                }
                else if (itemEntity.hasPizza)
                {
                    if (order.Pizzas == null) continue;

                    var component = order.Pizzas.FirstOrDefault(pizza => PizzaEquals(pizza, itemEntity.pizza));
                    if (component == null) continue;

                    order.Pizzas.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    _pool.DestroyEntity(itemEntity);
                }
                else if (itemEntity.hasMaterial && itemEntity.material.Type == MaterialType.Drink)
                {
                    // Remove returns false when the order holds no such drink, and the pot is then
                    // left untouched.
                    if (order.Drinks == null) continue;

                    var component = (DrinkType) itemEntity.material.ExactType;
                    var result = order.Drinks.Remove(component);
                    if (!result) continue;

                    // Pots are not destroyed; one portion is taken and the Pot trigger re-raised
                    // so other systems see the new count.
                    itemEntity.pot.Remaining -= 1;
                    itemEntity.TriggerComponentReplacement(GameplayComponentIds.Pot);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                }
                else if (itemEntity.hasMaterial && itemEntity.material.Type == MaterialType.Pashmak)
                {
                    if (order.Pashmaks == null) continue;

                    var component = (PashmakType) itemEntity.material.ExactType;
                    var result = order.Pashmaks.Remove(component);
                    if (!result) continue;

                    itemEntity.pot.Remaining -= 1;
                    itemEntity.TriggerComponentReplacement(GameplayComponentIds.Pot);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                }
                else if (itemEntity.hasMaterial && itemEntity.material.Type == MaterialType.Ajil)
                {
                    if (order.Ajils == null) continue;

                    var component = (AjilType) itemEntity.material.ExactType;
                    var result = order.Ajils.Remove(component);
                    if (!result) continue;

                    itemEntity.pot.Remaining -= 1;
                    itemEntity.TriggerComponentReplacement(GameplayComponentIds.Pot);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                }
                else if (itemEntity.hasMaterial && itemEntity.material.Type == MaterialType.Consumable)
                {
                    // Consumables are not checked against the order's contents and always apply.
                    itemEntity.pot.Remaining--;
                    itemEntity.TriggerComponentReplacement(GameplayComponentIds.Pot);

                    var foodId = Constants.Food.GetFoodId(MaterialType.Consumable, itemEntity.material.ExactType);

                    // The remaining count is stored and player data saved on every use, so the
                    // count survives leaving the level.
                    StatHelper.SetConsumableCount(foodId, itemEntity.pot.Remaining);
                    DataSerialization.SavePlayerData(Pools.sharedInstance.data.player);

                    ExtendTime(order);
                    // The material's price and XP go to the order's extra fields.
                    order.ExtraGold += itemEntity.material.ComputePrice();
                    order.ExtraXp += itemEntity.material.ComputeXp();
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                }
                else if (itemEntity.hasFries)
                {
                    if (order.Fries == null) continue;

                    var component = order.Fries.FirstOrDefault(fries => FriesEqual(fries, itemEntity.fries));
                    if (component == null) continue;

                    order.Fries.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    _pool.DestroyEntity(itemEntity);
                }
                else if (itemEntity.hasSoup)
                {
                    if (order.Soups == null) continue;

                    var component = order.Soups.FirstOrDefault(soup => SoupEqual(soup, itemEntity.soup));
                    if (component == null) continue;

                    order.Soups.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    _pool.DestroyEntity(itemEntity);
                }
                else if (itemEntity.hasFriedMushrom)
                {
                    if (order.FriedMushrooms == null) continue;

                    var component = order.FriedMushrooms.FirstOrDefault(mushroom => FriedMushroomEqual(mushroom, itemEntity.friedMushrom));
                    if (component == null) continue;

                    order.FriedMushrooms.Remove(component);
                    ExtendTime(order);
                    orderEntity.TriggerComponentReplacement(GameplayComponentIds.Order);
                    _pool.DestroyEntity(itemEntity);
                }

                // Runs after a match, or when the item fits no branch; zero price is taken as
                // fully served.
                if (order.ComputePrice() == 0)
                {
                    _pool.CreateEntity().AddOrderSatisfiedEvent(orderEntity, true);
                }
            }

            // Every event is destroyed whether or not it matched, so unmatched deliveries are not
            // tried again.
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);
            }
        }
    }
}
