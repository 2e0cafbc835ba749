/*
 * Runs every frame to drive the level clock, fill customer spots and advance customers through
 * their states. Execute first advances the level time, then either ends a timed-out level by
 * failing every customer's order and clearing delay orders, or places new orders on free spots in
 * shuffled order. Spots are filled from the level's own orders, then extra orders up to
 * ExtraIdxLimit, and the level ends once orders are used up and no customers remain. Delay orders
 * and customers are then updated on every frame, including after the level has ended. Ending works
 * by setting Level.Ended and re-raising the Level trigger that LevelEndSystem reacts to. Groups
 * are built in Initialize, so SetPool must run first.
 */
using System.Linq;
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.Placement;
using Dralerio.Component.Wave;
using Dralerio.Utilities;
using Dralerio.Component.PlayerData;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using UnityEngine;

namespace Dralerio.System.Wave
{
    public class WaveSystem : ISetPool, IInitializeSystem, IExecuteSystem
    {
        Pool _pool;
        /// <summary>
        /// Entities holding a DelayOrder; these are placed on spots and act as timed gaps between
        /// customers.
        /// </summary>
        Group _delayOrdersGroup;
        Group _customersGroup;

        public void SetPool(Pool pool)
        {
            _pool = pool;
        }

        /// <summary>
        /// Groups are cached once and the same instances are reused each frame.
        /// </summary>
        public void Initialize()
        {
            _delayOrdersGroup = _pool.GetGroup(GameplayMatcher.DelayOrder);
            _customersGroup = _pool.GetGroup(GameplayMatcher.Customer);
        }

        /// <summary>
        /// Timers advance only when EnableCustomerAdvance is on; a delay order whose elapsed time
        /// passes Data.DelayTime is destroyed.
        /// </summary>
        void ProcessDelayOrders(float dt)
        {
            var levelConfig = _pool.levelSystemConfig;

            foreach (var orderEntity in _delayOrdersGroup.GetEntities())
            {
                var delayOrder = orderEntity.delayOrder;

                if (levelConfig.EnableCustomerAdvance)
                {
                    orderEntity.ReplaceDelayOrder(
                        delayOrder.TimeElapsed + dt
                        );
                }

                if (delayOrder.TimeElapsed > delayOrder.Data.DelayTime)
                {
                    _pool.DestroyEntity(orderEntity);
                }
            }
        }

        /// <summary>
        /// Each customer's state, mood and timers are worked on as locals, then written back in one
        /// Replace at the end, so intermediate changes raise no triggers.
        /// </summary>
        void ProcessCustomerOrders(float dt)
        {
            // Process Customers

            foreach (var customerEntity in _customersGroup.GetEntities())
            {
                var levelConfig = _pool.levelSystemConfig;

                var customer = customerEntity.customer;
                var orderEntity = customer.Order;
                var order = orderEntity.order;

                var orderTimeElapsed = order.TimeElapsed;
                var stateElapsed = customer.StateElapsed + dt;

                var state = customer.State;
                var mood = customer.Mood;

                // Handle intro animation

                if (state == CustomerState.Intro)
                {
                    // The order clock is held at zero and its view removed while the customer
                    // walks in.
                    orderTimeElapsed = 0;

                    if (orderEntity.hasView)
                    {
                        orderEntity.RemoveView();
                    }

                    // Walk-in length grows with distance from the middle of spots 0 to 3: index 0
                    // gives ceil(2 + 1.5) = 4 and index 1 gives ceil(2 + 0.5) = 3, multiplied by
                    // CustomerIntroDuration.
                    var distance = Mathf.CeilToInt(2 + Mathf.Abs(customer.CachedSpotIndex - 1.5f));
                    var introDuration = distance * _pool.level.Data.CustomerIntroDuration;

                    if (stateElapsed > introDuration)
                    {
                        // stateElapsed restarts so Waiting measures its own time.
                        state = CustomerState.Waiting;
                        stateElapsed = 0;
                    }
                }

                // Handle waiting

                else if (state == CustomerState.Waiting)
                {
                    // Order time stops when the config disables it, which freezes mood.
                    if (levelConfig.EnableOrderTimeElapse)
                    {
                        orderTimeElapsed += dt;
                    }

                    if (!orderEntity.hasView)
                    {
                        // A View component with null is added back if it was removed during the
                        // intro.
                        orderEntity.AddView(null);
                    }

                    var playerData = StatHelper.GetPlayerStageData();
                    // Patience is the order's own time plus the interior bonus from stage data.
                    var totalTime = order.Data.TotalTime
                                    + playerData.AggregateInteriorStat.CustomerWaitingTimeIncrease;

                    // Determine mood

                    if (orderTimeElapsed < 0.25f * totalTime)
                    {
                        // Mood bands are quarters of totalTime; with 40 seconds, under 10 is
                        // Happy, under 20 Normal, under 30 Sad and under 40 Angry.
                        mood = CustomerMood.Happy;
                    }
                    else if (orderTimeElapsed < 0.50f * totalTime)
                    {
                        mood = CustomerMood.Normal;
                    }
                    else if (orderTimeElapsed < 0.75f * totalTime)
                    {
                        mood = CustomerMood.Sad;
                    }
                    else if (orderTimeElapsed < totalTime)
                    {
                        mood = CustomerMood.Angry;
                    }
                    else
                    {
                        // Out of time

                        _pool.CreateEntity().AddOrderSatisfiedEvent(orderEntity, false);
                    }
                }

                // Handle outro animation

                else if (state == CustomerState.Outro)
                {
                    if (orderEntity.hasView)
                    {
                        orderEntity.RemoveView();
                    }

                    // Walk-out length is reversed from the intro: index 0 gives 3 - ceil(1.5) = 1
                    // and index 1 gives 3 - ceil(0.5) = 2, scaled by CustomerIntroDuration.
                    var distance = 3 - Mathf.CeilToInt(Mathf.Abs(customer.CachedSpotIndex - 1.5f));
                    var outroDuration = distance * _pool.level.Data.CustomerIntroDuration;

                    if (stateElapsed > outroDuration)
                    {
                        if (orderEntity.hasView)
                        {
                            orderEntity.RemoveView();
                        }

                        // The order, its own spot entity and the customer are destroyed together
                        // once the walk-out ends.
                        _pool.DestroyEntity(customer.Order);
                        _pool.DestroyEntity(customer.OrderSpot);
                        _pool.DestroyEntity(customerEntity);
                    }
                }


                // Skips the write-back for a customer destroyed above, since Entitas marks
                // destroyed entities as no longer enabled.
                if (customerEntity.isEnabled)
                {
                    customerEntity.ReplaceCustomer(state, mood, stateElapsed);
                    orderEntity.ReplaceOrder(orderTimeElapsed);
                }
            }
        }

        public void Execute()
        {
            var level = _pool.level;
            var dt = Time.deltaTime;

            var levelConfig = _pool.levelSystemConfig;
            // The level clock runs only while the level is active and the config allows it.
            if (!level.Ended && levelConfig.EnableLevelTimeAdvance)
            {
                level.TimeElapsed += dt;
            }

            // Level timed out

            if (level.TimeElapsed > level.Data.Time + level.ExtraTime && !level.Ended)
            {
                // Order lost for all remaining customers

                foreach (var customerEntity in _customersGroup.GetEntities())
                {
                    // A failed event is raised for each remaining customer rather than destroying
                    // them directly.
                    _pool
                        .CreateEntity()
                        .AddOrderSatisfiedEvent(customerEntity.customer.Order, false);
                }

                // Clear all delay orders

                foreach (var delayEntity in _delayOrdersGroup.GetEntities())
                {
                    _pool.DestroyEntity(delayEntity);
                }

                // End the level

                level.Ended = true;
                // Re-raises the Level trigger so the level-end logic sees Ended.
                _pool.levelEntity.TriggerComponentReplacement(GameplayComponentIds.Level);
            }

            // Game still running

            else if (!level.Ended && levelConfig.EnableCustomerAdvance)
            {
                var gameData = Pools.sharedInstance.data.game;
                
                // Shuffling makes free spots fill in random order.
                var spots = _pool.GetSpots(SpotType.Customer);
                spots.Shuffle();

                // If required, place first customer on a specific spot

                if (level.OrderIdx == 0 && levelConfig.StaticFirstCustomerSpot >= 0)
                {
                    // First throws when the level has no Customer order; OrderIdx is set to that
                    // order's Id, which the code below uses as the index into Orders.
                    level.OrderIdx = level.Data.Orders.First(order => order.Type == OrderType.Customer).Id;

                    // The spot with the configured index is swapped to the front, so the first
                    // customer is placed there.
                    for (var i = 0; i < spots.Length; ++i)
                    {
                        var spotEntity = spots[i];
                        if (spotEntity.spot.Index != levelConfig.StaticFirstCustomerSpot) continue;

                        spots[i] = spots[0];
                        spots[0] = spotEntity;

                        break;
                    }
                }

                foreach (var spotEntity in spots)
                {
                    // Occupied spots are skipped; several free spots can be filled in one frame.
                    if (spotEntity.occupable.IsOccupied) continue;

                    Order order = null;

                    // Standard orders

                    if (level.OrderIdx < level.Data.Orders.Length)
                    {
                        order = level.Data.Orders[level.OrderIdx];
                        // OrderIdx moves past the level's own orders and then through the extras,
                        // in one running count.
                        level.OrderIdx++;
                    }

                    // Extra orders

                    else if (level.OrderIdx - level.Data.Orders.Length < level.ExtraIdxLimit)
                    {
                        // Extra index is the overflow past Orders, e.g. with 10 orders and
                        // OrderIdx 12 it reads extra order 2, allowed only when ExtraIdxLimit
                        // exceeds 2.
                        var extraIdx = level.OrderIdx - level.Data.Orders.Length;
                        order = level.ExtraData.Orders[extraIdx];
                        level.OrderIdx++;
                    }

                    // No orders remaining

                    else
                    {
                        // The level ends only once every customer has left; otherwise filling
                        // stops and this is checked again next frame.
                        if (_customersGroup.count == 0)
                        {
                            level.Ended = true;
                            _pool.levelEntity.TriggerComponentReplacement(GameplayComponentIds.Level);
                        }

                        break;
                    }

                    // A delay order takes the spot like a customer but has no customer or view.
                    if (order.Type == OrderType.Delay)
                    {
                        // Delayed order

                        _pool
                            .CreateEntity()
                            .AddPlaceable(spotEntity)
                            .AddDelayOrder(order);
                    }
                    else if (order.Type == OrderType.Customer)
                    {
                        // Customer order
                        var customerEntity = _pool.CreateEntity();
                        var orderEntity = _pool.CreateEntity();

                        Customer customerData;

                        // An order with no CustomerId gets a random customer from game data,
                        // otherwise the named one.
                        if (string.IsNullOrEmpty(order.CustomerId))
                        {
                            // Pick random customer

                            var customer = gameData.Customers.GetRandomElement();
                            customerData = customer.Value;
                        }
                        else
                        {
                            customerData = gameData.Customers[order.CustomerId];
                        }


                        // The order gets its own spot entity with the same id and index but
                        // SpotType.None, so it is placed separately from the customer.
                        var orderSpot = _pool
                            .CreateEntity()
                            .AddSpot(spotEntity.spot.Id, spotEntity.spot.Index, SpotType.None);

                        orderEntity
                            .AddInstantiable(PrefabRepository.Instance.OrderView)
                            .AddOrder(order, customerEntity)
                            .AddPlaceable(orderSpot)
                            .AddDroppable(DropState.Distant, DropType.None, null);

                        // FirstOrDefault gives null when no prefab has this customer's Id.
                        var customerPrefab = PrefabRepository.Instance.Customers.FirstOrDefault(prefab =>
                            prefab.CustomerId == customerData.Id);

                        // The customer keeps references to its order and order spot, which the
                        // Outro branch destroys with it.
                        customerEntity
                            .AddPlaceable(spotEntity)
                            .AddInstantiable(customerPrefab.Prefab)
                            .AddView(null)
                            .AddCustomer(customerData, orderEntity, orderSpot, spotEntity.spot.Index);
                    }
                }
            }

            // Both updates run every frame, even after the level ends, so walk-outs and delay
            // timers go on.
            ProcessDelayOrders(dt);
            ProcessCustomerOrders(dt);
        }
    }
}
