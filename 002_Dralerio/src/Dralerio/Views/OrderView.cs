/*
 * Draws one customer order as a timer bar that drains as the order ages and a row of pooled item
 * views, one per requested dish. Each OnOrderChanged call first runs the scale-in intro, then
 * refreshes the timer, then rebuilds the item row, but only when the order's item count differs
 * from the cached count. Item views are created from PrefabRepository prefabs under OrdersRoot and
 * kept in one array per dish kind. That lets ClearOrderViews hand each view back with the same
 * prefab it came from. The pool hooks reset the count and intro flag so a reused view starts over.
 */
using System.Linq;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Wave;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Views
{
    [RequireComponent(typeof(Dralerio.Views.EntityLink))]
    public class OrderView : MonoBehaviour, IOrderVisualHandler, IFastPoolItem
    {
        /// <summary>
        /// Filled image whose fillAmount and per-instance material _FillAmount both receive the
        /// remaining-time fraction.
        /// </summary>
        public Image TimerBarImage;
        /// <summary>
        /// Parent for every spawned item view.
        /// </summary>
        public RectTransform OrdersRoot;

        /// <summary>
        /// One array per dish kind holds the item GameObjects spawned for the current order; it is
        /// null when that kind had no collection or after clearing. ClearOrderViews destroys each
        /// array back to the matching prefab, so a kind must be filled and cleared with the same
        /// prefab.
        /// </summary>
        private GameObject[] _cachedOrderSandwichViews;
        private GameObject[] _cachedOrderCholoViews;
        private GameObject[] _cachedOrderCakeViews;
        private GameObject[] _cachedOrderPizzaViews;
        private GameObject[] _cachedOrderFriesViews;
        private GameObject[] _cachedOrderFriedMushroomViews;
        private GameObject[] _cachedOrderSoupViews;
        private GameObject[] _cachedOrderDrinkViews;
        private GameObject[] _cachedOrderPashmakViews;
        private GameObject[] _cachedOrderAjilViews;
        /// <summary>
        /// Item count the current row was built for. It is 0 after a pool reset, so an order with
        /// zero items builds nothing and any nonzero count forces the first build.
        /// </summary>
        private int _cachedOrderItemsCount;

        /// <summary>
        /// Set once the intro tween has started; until then the view is held at zero scale.
        /// </summary>
        private bool _introDone;

        public void OnOrderChanged(Entity entity)
        {
            if (!_introDone)
            {
                // The intro waits until this view sits directly under the transform of the order's
                // placeable spot view. While the view is anywhere else, its scale is forced to
                // zero on each call so it stays hidden.
                if (transform.parent == entity.placeable.Spot.view.GameObject.transform)
                {
                    _introDone = true;
                    // Pops in from zero to full size over 0.3 s with overshoot; OnFastDestroy
                    // kills this tween if the view is recycled mid-tween.
                    transform.DOScale(1f, 0.3f)
                        .SetEase(Ease.OutBack);
                }
                else
                {
                    transform.localScale = Vector3.zero;
                }
            }

            OrderComponent order = entity.order;

            Dralerio.Component.PlayerData.Stage playerStageData = StatHelper.GetPlayerStageData();
            // Stage interior stats extend the wait. Example: TotalTime 20 and
            // CustomerWaitingTimeIncrease 5 give 25, so with TimeElapsed 10 the remaining fraction
            // is 1 - 10/25 = 0.6.
            float totalTime = order.Data.TotalTime + playerStageData.AggregateInteriorStat.CustomerWaitingTimeIncrease;
            float time = 1 - order.TimeElapsed/totalTime;

            TimerBarImage.fillAmount = time;
            // The same value goes to the shader; the write lands on the copy made in Awake rather
            // than on the shared material asset.
            TimerBarImage.material
                .SetFloat("_FillAmount", time);

            int orderItemsCount = order.ComputeOrderItemsCount();
            
            // The rebuild is keyed only on the count, so a change of contents that keeps the same
            // total is not redrawn.
            if (orderItemsCount != _cachedOrderItemsCount)
            {
                _cachedOrderItemsCount = orderItemsCount;

                // Old item views go back to the pool before new ones are made, so the row never
                // holds items from two builds.
                ClearOrderViews();

                if (order.Sandwiches != null)
                {
                    // ToArray forces every view to be instantiated now, because a lazy Select
                    // would spawn nothing until enumerated and ClearOrderViews would then have
                    // nothing to return. Each SetData receives the matching order entry, and kinds
                    // are spawned in a fixed sequence from sandwiches through ajils.
                    _cachedOrderSandwichViews = order.Sandwiches.Select(sandwich =>
                    {
                        GameObject sandwichGO = PrefabRepository.Instance.OrderSandwichView.FastInstantiate(OrdersRoot);
                        OrderSandwichView orderSandwichView = sandwichGO.GetComponent<OrderSandwichView>();
                        orderSandwichView.SetData(sandwich);
                        return sandwichGO;
                    }).ToArray();
                }

                // Same pattern as sandwiches, repeated for each dish kind with its own prefab and
                // view component.
                if (order.Choloes != null)
                {
                    _cachedOrderCholoViews = order.Choloes.Select(cholo =>
                    {
                        GameObject cholopGo = PrefabRepository.Instance.OrderCholoView.FastInstantiate(OrdersRoot);
                        OrderCholoView orderCholoView = cholopGo.GetComponent<OrderCholoView>();
                        orderCholoView.SetData(cholo);
                        return cholopGo;
                    }).ToArray();
                }

                if (order.Cakes != null)
                {
                    _cachedOrderCakeViews = order.Cakes.Select(cake =>
                    {
                        GameObject cakeGO = PrefabRepository.Instance.OrderCakeView.FastInstantiate(OrdersRoot);
                        OrderCakeView orderCakeView = cakeGO.GetComponent<OrderCakeView>();
                        orderCakeView.SetData(cake);
                        return cakeGO;
                    }).ToArray();
                }

                if (order.Pizzas != null)
                {
                    _cachedOrderPizzaViews = order.Pizzas.Select(pizza =>
                    {
                        GameObject pizzaGo = PrefabRepository.Instance.OrderPizzaView.FastInstantiate(OrdersRoot);
                        OrderPizzaView orderPizzaView = pizzaGo.GetComponent<OrderPizzaView>();
                        orderPizzaView.SetData(pizza);
                        return pizzaGo;
                    }).ToArray();
                }

                if (order.Fries != null)
                {
                    _cachedOrderFriesViews = order.Fries.Select(fries =>
                    {
                        GameObject friesGO = PrefabRepository.Instance.OrderFriesView.FastInstantiate(OrdersRoot);
                        OrderFriesView orderFriesView = friesGO.GetComponent<OrderFriesView>();
                        orderFriesView.SetData(fries);
                        return friesGO;
                    }).ToArray();
                }

                if (order.FriedMushrooms != null)
                {
                    _cachedOrderFriedMushroomViews = order.FriedMushrooms.Select(mushroom =>
                    {
                        GameObject mushroomGO = PrefabRepository.Instance.OrderFriedMushroomView.FastInstantiate(OrdersRoot);
                        OrderFriedMushroomView orderFriedMushroomView = mushroomGO.GetComponent<OrderFriedMushroomView>();
                        orderFriedMushroomView.SetData(mushroom);
                        return mushroomGO;
                    }).ToArray();
                }

                if (order.Soups != null)
                {
                    _cachedOrderSoupViews = order.Soups.Select(soup =>
                    {
                        GameObject souoGO = PrefabRepository.Instance.OrderSoupView.FastInstantiate(OrdersRoot);
                        OrderSoupView orderSoupView = souoGO.GetComponent<OrderSoupView>();
                        orderSoupView.SetData(soup);
                        return souoGO;
                    }).ToArray();
                }

                if (order.Drinks != null)
                {
                    _cachedOrderDrinkViews = order.Drinks.Select(drink =>
                    {
                        GameObject drinkGO = PrefabRepository.Instance.OrderDrinkView.FastInstantiate(OrdersRoot);
                        OrderDrinkView orderDrinkView = drinkGO.GetComponent<OrderDrinkView>();
                        orderDrinkView.SetData(drink);
                        return drinkGO;
                    }).ToArray();
                }

                if (order.Pashmaks != null)
                {
                    _cachedOrderPashmakViews = order.Pashmaks.Select(pashmak =>
                    {
                        GameObject pashmakGO = PrefabRepository.Instance.OrderPashmakView.FastInstantiate(OrdersRoot);
                        OrderPashmakView orderPashmakView = pashmakGO.GetComponent<OrderPashmakView>();
                        orderPashmakView.SetData(pashmak);
                        return pashmakGO;
                    }).ToArray();
                }

                if (order.Ajils != null)
                {
                    _cachedOrderAjilViews = order.Ajils.Select(ajil =>
                    {
                        GameObject ajilGO = PrefabRepository.Instance.OrderAjilView.FastInstantiate(OrdersRoot);
                        OrderAjilView orderAjilView = ajilGO.GetComponent<OrderAjilView>();
                        orderAjilView.SetData(ajil);
                        return ajilGO;
                    }).ToArray();
                }
            }
        }
#region MonoBehaviour.
        private void Awake()
        {
            // Clones the material so this instance's _FillAmount writes do not change every other
            // bar sharing the asset.
            TimerBarImage.material = new Material(TimerBarImage.material);
        }
        /// <summary>
        /// Returns every cached item view to the pool with the prefab it was spawned from and nulls
        /// each array, so a second call does nothing. Kinds left null are skipped.
        /// </summary>
        private void ClearOrderViews()
        {
            if (_cachedOrderSandwichViews != null)
            {
                foreach (GameObject orderSandwichGO in _cachedOrderSandwichViews)
                {
                    orderSandwichGO.FastDestroy(PrefabRepository.Instance.OrderSandwichView);
                }

                _cachedOrderSandwichViews = null;
            }

            if (_cachedOrderCholoViews != null)
            {
                foreach (GameObject orderCholoGO in _cachedOrderCholoViews)
                {
                    orderCholoGO.FastDestroy(PrefabRepository.Instance.OrderCholoView);
                }

                _cachedOrderCholoViews = null;
            }

            if (_cachedOrderCakeViews != null)
            {
                foreach (GameObject orderCakeGO in _cachedOrderCakeViews)
                {
                    orderCakeGO.FastDestroy(PrefabRepository.Instance.OrderCakeView);
                }

                _cachedOrderCakeViews = null;
            }

            if (_cachedOrderPizzaViews != null)
            {
                foreach (GameObject orderPizzaGO in _cachedOrderPizzaViews)
                {
                    orderPizzaGO.FastDestroy(PrefabRepository.Instance.OrderPizzaView);
                }

                _cachedOrderPizzaViews = null;
            }

            if (_cachedOrderFriesViews != null)
            {
                foreach (GameObject orderFriesGO in _cachedOrderFriesViews)
                {
                    orderFriesGO.FastDestroy(PrefabRepository.Instance.OrderFriesView);
                }

                _cachedOrderFriesViews = null;
            }

            if (_cachedOrderFriedMushroomViews != null)
            {
                foreach (GameObject orderMushroomGO in _cachedOrderFriedMushroomViews)
                {
                    orderMushroomGO.FastDestroy(PrefabRepository.Instance.OrderFriedMushroomView);
                }

                _cachedOrderFriedMushroomViews = null;
            }

            if (_cachedOrderSoupViews != null)
            {
                foreach (GameObject orderSoupGO in _cachedOrderSoupViews)
                {
                    orderSoupGO.FastDestroy(PrefabRepository.Instance.OrderSoupView);
                }

                _cachedOrderSoupViews = null;
            }

            if (_cachedOrderDrinkViews != null)
            {
                foreach (GameObject orderDrinkGO in _cachedOrderDrinkViews)
                {
                    orderDrinkGO.FastDestroy(PrefabRepository.Instance.OrderDrinkView);
                }

                _cachedOrderDrinkViews = null;
            }

            if (_cachedOrderPashmakViews != null)
            {
                foreach (GameObject orderPashmakGO in _cachedOrderPashmakViews)
                {
                    orderPashmakGO.FastDestroy(PrefabRepository.Instance.OrderPashmakView);
                }

                _cachedOrderPashmakViews = null;
            }

            if (_cachedOrderAjilViews != null)
            {
                foreach (GameObject orderAjilGO in _cachedOrderAjilViews)
                {
                    orderAjilGO.FastDestroy(PrefabRepository.Instance.OrderAjilView);
                }

                _cachedOrderAjilViews = null;
            }
        }
#endregion

#region IPoolable
        /// <summary>
        /// Resets build and intro state when the view is handed out, so the first OnOrderChanged
        /// rebuilds the items and replays the intro.
        /// </summary>
        public void OnFastInstantiate()
        {
            _cachedOrderItemsCount = 0;
            _introDone = false;
        }

        /// <summary>
        /// Clears the items before resetting the count, and kills any running intro scale tween so
        /// it cannot keep scaling the view after it is recycled.
        /// </summary>
        public void OnFastDestroy()
        {
            ClearOrderViews();
            _cachedOrderItemsCount = 0;
            transform.DOKill();
            _introDone = false;
        }
#endregion
    }
}
