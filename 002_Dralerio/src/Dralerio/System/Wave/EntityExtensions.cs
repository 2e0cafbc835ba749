/*
 * Add and replace helpers for the order, delayed-order and customer components of wave entities.
 * The add methods take a component instance from the entity through CreateComponent, set its
 * fields and attach it. The replace methods change the existing component in place and replace it
 * only when a value really changed, so reactive systems are not woken by no-op updates.
 * TriggerComponentReplacement does the opposite and forces a replacement with the unchanged
 * component.
 */
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Component.Wave;
using UnityEngine;

namespace Dralerio.System.Wave {
	public static class EntityExtensions {
		// This function is needed to trigger reactive system reaction
		public static Entity TriggerComponentReplacement(this Entity entity, int index) {
			IComponent component = entity.GetComponent(index);
			return entity.ReplaceComponent(index, component);
		}

		public static Entity AddDelayOrder(this Entity entity, Order data) {
			// Unlike AddOrder, the item collections and Customer are set to null rather than
			// cleared, so code reading a delayed order must not assume these lists exist.
			DelayOrderComponent component = entity.CreateComponent<DelayOrderComponent>(GameplayComponentIds.DelayOrder);
			component.Data = data;

			component.Sandwiches = null;
			component.Choloes = null;
			component.Cakes = null;
			component.Pizzas = null;
			component.Drinks = null;
			component.Pashmaks = null;
			component.Ajils = null;
			component.FriedMushrooms = null;
			component.Fries = null;
			component.Soups = null;

			component.TimeElapsed = 0;
			component.ExtraGold = 0;
			component.ExtraXp = 0;
			component.Customer = null;
			return entity.AddComponent(GameplayComponentIds.DelayOrder, component);
		}

		public static Entity ReplaceDelayOrder(this Entity entity, float newTimeElapsed) {
			DelayOrderComponent component = entity.delayOrder;
			// Mathf.Approximately treats near-equal floats as equal, for example 1.0 and
			// 1.0000001, so such a tiny step leaves the component untouched and fires no
			// replacement.
			if (Mathf.Approximately(component.TimeElapsed, newTimeElapsed)) return entity;
			component.TimeElapsed = newTimeElapsed;
			return entity.ReplaceComponent(GameplayComponentIds.DelayOrder, component);
		}

		public static Entity AddOrder(this Entity entity, Order data, Entity customer) {
			// CreateComponent can hand back a component used before, so every field is set here;
			// its lists must already exist on the component, because they are only cleared, not
			// created.
			OrderComponent component = entity.CreateComponent<OrderComponent>(GameplayComponentIds.Order);
			component.Data = data;
			component.TimeElapsed = 0;
			component.ExtraGold = 0;
			component.ExtraXp = 0;

			component.Customer = customer;
			// Clear elements left over in a reused component
			component.Sandwiches.Clear();
			component.Choloes.Clear();
			component.Cakes.Clear();
			component.Pizzas.Clear();
			component.Drinks.Clear();
			component.Pashmaks.Clear();
			component.Ajils.Clear();
			component.FriedMushrooms.Clear();
			component.Fries.Clear();
			component.Soups.Clear();

			// if the values are not null
			if (data.Sandwiches != null) component.Sandwiches.AddRange(data.Sandwiches);
			if (data.Choloes != null) component.Choloes.AddRange(data.Choloes);
			if (data.Cakes != null) component.Cakes.AddRange(data.Cakes);
			if (data.Pizzas != null) component.Pizzas.AddRange(data.Pizzas);
			if (data.Drinks != null) component.Drinks.AddRange(data.Drinks);
			if (data.Pashmaks != null) component.Pashmaks.AddRange(data.Pashmaks);
			if (data.Ajils != null) component.Ajils.AddRange(data.Ajils);
			if (data.FriedMushrooms != null) component.FriedMushrooms.AddRange(data.FriedMushrooms);
			if (data.Fries != null) component.Fries.AddRange(data.Fries);
			if (data.Soups != null) component.Soups.AddRange(data.Soups);
			return entity.AddComponent(GameplayComponentIds.Order, component);
		}

		public static Entity ReplaceOrder(this Entity entity, float newTimeElapsed) {
			OrderComponent component = entity.order;
			if (Mathf.Approximately(component.TimeElapsed, newTimeElapsed)) return entity;
			component.TimeElapsed = newTimeElapsed;
			return entity.ReplaceComponent(GameplayComponentIds.Order, component);
		}

		public static Entity AddCustomer(this Entity entity, Customer data, Entity order, Entity orderSpot, int spotIndex) {
			CustomerComponent component = entity.CreateComponent<CustomerComponent>(GameplayComponentIds.Customer);
			component.Data = data;
			// A new customer always starts in Intro with Happy mood and zero elapsed time, while
			// the order entity, spot entity and spot index are stored as given.
			component.State = CustomerState.Intro; // defaulting state to intro
			component.Mood = CustomerMood.
				Happy; // mood and state are different thing, mood is more of an indication
			component.StateElapsed = 0; // the time elapsed in the current state
			component.Order = order;
			component.OrderSpot = orderSpot;
			component.CachedSpotIndex = spotIndex;
			return entity.AddComponent(GameplayComponentIds.Customer, component);
		}

		public static Entity ReplaceCustomer(this Entity entity, CustomerState newState, CustomerMood newMood,
			float newStateElapsed) {
			CustomerComponent component = entity.customer;
			// The early return needs all three values unchanged; a change in any one of them, for
			// example only the mood, writes all three and fires a replacement.
			if (component.State == newState && component.Mood == newMood &&
			    Mathf.Approximately(component.StateElapsed, newStateElapsed)) return entity;
			component.State = newState;
			component.Mood = newMood;
			component.StateElapsed = newStateElapsed;
			return entity.ReplaceComponent(GameplayComponentIds.Customer, component);
		}
	}
}
