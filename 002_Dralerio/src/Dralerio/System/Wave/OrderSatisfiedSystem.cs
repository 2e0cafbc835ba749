/*
 * Settles customers whose orders finish: for each event it takes the order's customer and, unless
 * already leaving, sends it to Outro and counts it as served or lost. A waiting customer also
 * gives up its spot, where a pickable-gold entity carrying gold, tip and XP is created for
 * GoldPickSystem to pay out, and a delivery sound is chosen. Event entities are destroyed after
 * all are handled.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Entitas;
using Dralerio.Component.Wave;
using Dralerio.Event.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

namespace Dralerio.System.Wave
{
	public class OrderSatisfiedSystem : ISetPool, IReactiveSystem, IReactiveExecuteSystem
	{
		private Pool _pool;

		public OrderSatisfiedSystem()
		{
		}

		public TriggerOnEvent trigger { get; private set; }

		public void SetPool(Pool pool)
		{
			_pool = pool;
			trigger = GameplayMatcher.OrderSatisfiedEvent.OnEntityAdded();
		}

		public void Execute(List<Entity> entities)
		{
			foreach (var entity in entities)
			{
				var order = entity.orderSatisfiedEvent.Entity;
				var customer = order.order.Customer;
				// A customer already in Outro is skipped, so a second event for the same customer
				// cannot pay or count twice or restart the exit.
				if (customer.customer.State != CustomerState.Outro)
				{
					if (customer.customer.State == CustomerState.Waiting)
					{
						// Remove order slot
						var orderSlot = customer.placeable.Spot;
						customer.RemovePlaceable();

                        // Create Tip and Coins
                        var priceData = order.order.Data.ComputePrice();
						var priceOrder = order.order.ComputePrice();
						// E.g. a data price of 10, an order price of 3 and ExtraGold 2 give 9
						// gold.
						var tempGold = priceData - priceOrder;
						tempGold += order.order.ExtraGold;

						var tempTip = 0f;
						if (order.order.HasTip())
						{
							tempTip = tempGold.ComputeTip();
						}

						var xpData = order.order.Data.ComputeXp();
						var xpOrder = order.order.ComputeXp();
						var tempXp = xpData - xpOrder;
						tempXp += order.order.ExtraXp;

						// With neither gold nor XP positive no pickup is made and the late sound
						// plays.
						if (tempGold > 0 || tempXp > 0)
						{
							_pool.CreateEntity()
								.AddPickableGold(tempGold, tempTip, tempXp)
								.IsClickable(true)
								.AddPlaceable(orderSlot)
								.AddInstantiable(Dralerio.LevelDesign.PrefabRepository.Instance.PickableGold)
								.AddView(null);

							var timeElapsed = order.order.TimeElapsed;
							var totalTime = order.order.Data.TotalTime;
							// Tip wins over timing; otherwise e.g. 6 of 10 seconds elapsed (0.6)
							// plays the normal sound and 8 of 10 the late one.
							if (tempTip > 0)
							{
								if (order.order.Data.Drinks != null && order.order.Data.Drinks.Length > 0)
								{
									MasterAudio.PlaySound(Dralerio.LevelDesign.PrefabRepository.Instance.CustomerQuickDeliveryDrinkSound,
										1f);
								}
								else
								{
									MasterAudio.PlaySound(Dralerio.LevelDesign.PrefabRepository.Instance.CustomerQuickDeliverySound,
										1f);
								}
							}
							else if ((timeElapsed / totalTime) < 0.75f)
							{
								MasterAudio.PlaySound(Dralerio.LevelDesign.PrefabRepository.Instance.CustomerNormalDeliverySound, 1f);
							}
							else
							{
								MasterAudio.PlaySound(Dralerio.LevelDesign.PrefabRepository.Instance.CustomerLateDeliverySound, 1f);
							}
						}
						else
						{
							MasterAudio.PlaySound(Dralerio.LevelDesign.PrefabRepository.Instance.CustomerLateDeliverySound, 1f);
						}
					}

					// Customers in any state other than Waiting reach here too and leave with no
					// payout or sound.
					customer.customer.State = CustomerState.Outro;
					customer.customer.StateElapsed = 0f;

					customer.TriggerComponentReplacement(GameplayComponentIds.Customer);

					// Each customer is counted once, by the event that sends it to Outro.
					if (entity.orderSatisfiedEvent.Success)
					{
						_pool.level.CustomersServed++;
					}
					else
					{
						_pool.level.CustomersLost++;
					}
				}

				// The level is re-triggered for every event, even one skipped for an Outro
				// customer.
				_pool.levelEntity.TriggerComponentReplacement(GameplayComponentIds.Level);
			}

			foreach (var entity in entities)
			{
				_pool.DestroyEntity(entity);
			}
		}
	}
}
