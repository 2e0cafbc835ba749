/*
 * Notifies view scripts when an entity that has a View starts matching any of twenty-two component
 * combinations. SetPool builds one AllOf matcher per combination, each including View, and
 * registers each as an on-added trigger, so the reactive framework collects entities that newly
 * match any of them; SetPool must run before Execute because the matchers are unset until then.
 * Execute re-tests each collected entity against every matcher on its own and, for each match,
 * calls the matching handler interface on the components of the entity's view GameObject through
 * Unity's ExecuteEvents. One entity can therefore cause several handler calls in a single pass.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Views;
using UnityEngine.EventSystems;

namespace Dralerio.System.View {
	/// <summary>
	/// Call a vall back function if an entity has been added to one of the pre-defined matchers
	/// </summary>
	public class VisualSystem : ISetPool, IMultiReactiveSystem, IReactiveExecuteSystem {
		// A matcher checks if an entity has a list of components
		IMatcher _cookableMaterialMatcher;
		/// <summary>
		/// Same as the cookable material matcher but with Warmable in place of Cookable; an entity
		/// carrying both components would match both and get both handler calls.
		/// </summary>
		IMatcher _warmableMaterialMatcher;
		IMatcher _readySandwichMatcher;
		IMatcher _cakeMatcher;
		IMatcher _pizzaMatcher;
		IMatcher _choloMatcher;
		IMatcher _readyFriesMatcher;
		IMatcher _readyMaterialMatcher;
		IMatcher _soupMatcher;
		IMatcher _friedMushroomMatcher;
		IMatcher _potMatcher;
		IMatcher _regenablePotMatcher;
		IMatcher _fillablePotMatcher;
		IMatcher _customerMatcher;
		IMatcher _orderMatcher;
		IMatcher _delayOrderMatcher;
		IMatcher _draggableMatcher;
		IMatcher _droppableMatcher;
		IMatcher _occupableSpotMatcher;
		IMatcher _cookableMatcher;
		IMatcher _levelMatcher;
		IMatcher _pickableGoldMatcher;

		/// <summary>
		/// One on-added trigger per matcher, in the same order as the checks in Execute; a matcher
		/// tested in Execute without a trigger here would only fire when some other trigger happens
		/// to collect the entity.
		/// </summary>
		public TriggerOnEvent[] triggers { get; private set; }

		public void SetPool(Pool pool) {
			// Create all matchers and setup list of triggers

			_cookableMaterialMatcher =
				Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material, GameplayMatcher.Placeable,
					GameplayMatcher.Cookable);

			_warmableMaterialMatcher =
				Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material, GameplayMatcher.Placeable,
					GameplayMatcher.Warmable);

			// The sandwich, cholo and fries matchers all need Placeable, Draggable and Droppable,
			// so such an item is only reported once it carries all three.
			_readySandwichMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Sandwich,
				GameplayMatcher.Placeable, GameplayMatcher.Draggable, GameplayMatcher.Droppable);

			_cakeMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Cake);

			_pizzaMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Pizza);

			_choloMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Cholo, GameplayMatcher.Placeable,
				GameplayMatcher.Draggable, GameplayMatcher.Droppable);

			_readyFriesMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Fries, GameplayMatcher.Placeable,
				GameplayMatcher.Draggable, GameplayMatcher.Droppable);

			// Overlaps the cookable and warmable material matchers: any Material with View,
			// Placeable and Draggable matches this whether or not it is Cookable or Warmable, so a
			// draggable cookable material reaches both handlers.
			_readyMaterialMatcher =
				Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material, GameplayMatcher.Placeable,
					GameplayMatcher.Draggable);

			_soupMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Soup, GameplayMatcher.Placeable);

			_friedMushroomMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.FriedMushrom,
				GameplayMatcher.Placeable);

			// The three pot matchers share View, Material and Pot and differ only in Draggable,
			// Regenator or Filler; a pot with more than one of these gets one call for each.
			_potMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material, GameplayMatcher.Pot,
				GameplayMatcher.Draggable);

			_regenablePotMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material, GameplayMatcher.Pot,
				GameplayMatcher.Regenator);

			_fillablePotMatcher =
				Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Material, GameplayMatcher.Pot, GameplayMatcher.Filler);

			_customerMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Customer);

			_orderMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Order);

			_delayOrderMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.DelayOrder);

			// Broad matchers: every View entity with Draggable or Droppable matches these on top
			// of any item matcher that also needs those components.
			_draggableMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Draggable);

			_droppableMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Droppable);

			_occupableSpotMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Spot, GameplayMatcher.Occupable);

			// Needs only View and Cookable, so it also matches every entity the cookable material
			// matcher matches.
			_cookableMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Cookable);

			_levelMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Level);
			
			_pickableGoldMatcher =Matcher.AllOf(GameplayMatcher.View,GameplayMatcher.PickableGold);

			// These are just builders that takes a matcher and pass it to trigger
			triggers = new[] {
				_cookableMaterialMatcher.OnEntityAdded(),
				_warmableMaterialMatcher.OnEntityAdded(),
				_readySandwichMatcher.OnEntityAdded(),
				_cakeMatcher.OnEntityAdded(),
				_pizzaMatcher.OnEntityAdded(),
				_choloMatcher.OnEntityAdded(),
				_readyFriesMatcher.OnEntityAdded(),
				_readyMaterialMatcher.OnEntityAdded(),
				_soupMatcher.OnEntityAdded(),
				_friedMushroomMatcher.OnEntityAdded(),
				_potMatcher.OnEntityAdded(),
				_regenablePotMatcher.OnEntityAdded(),
				_fillablePotMatcher.OnEntityAdded(),
				_customerMatcher.OnEntityAdded(),
				_orderMatcher.OnEntityAdded(),
				_delayOrderMatcher.OnEntityAdded(),
				_draggableMatcher.OnEntityAdded(),
				_droppableMatcher.OnEntityAdded(),
				_occupableSpotMatcher.OnEntityAdded(),
				_cookableMatcher.OnEntityAdded(),
				_levelMatcher.OnEntityAdded(),
				_pickableGoldMatcher.OnEntityAdded()
			};
		}

		/// <summary>
		/// The checks are separate ifs, not an else chain, so their listed order is the order the
		/// handlers run for one entity. Worked case: an entity with View, Material, Placeable,
		/// Cookable and Draggable matches the cookable material, ready material, draggable and
		/// cookable matchers, so four handler calls are made, in that order.
		/// </summary>
		public void Execute(List<Entity> entities) {
			// This is the system execution entry point. Here we want to run certain methods for each collected entites
			foreach (Entity entity in entities) {
				// Notify the handlers on the entity's game object for every matcher the entity matches
				if (_cookableMaterialMatcher.Matches(entity)) {
					// ExecuteEvents.Execute targets only this GameObject, not its parents, and
					// runs the lambda on each of its components implementing the interface; the
					// event data is null and the lambda ignores it, passing the entity instead.
					ExecuteEvents.Execute<ICookableMaterialVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnCookableMaterialChanged(entity));
				}

				if (_warmableMaterialMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IWarmableMaterialVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnWarmableMaterialChanged(entity));
				}

				if (_readySandwichMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IReadySandwichVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnReadySandwichChanged(entity));
				}

				if (_cakeMatcher.Matches(entity)) {
					ExecuteEvents.Execute<ICakeVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnCakeChanged(entity));
				}

				if (_pizzaMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IPizzaVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnPizzaChanged(entity));
				}

				if (_choloMatcher.Matches(entity)) {
					ExecuteEvents.Execute<ICholoVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnCholoChanged(entity));
				}

				if (_readyFriesMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IReadyFriesVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnReadyFriesChanged(entity));
				}

				if (_readyMaterialMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IReadyMaterialVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnReadyMaterialChanged(entity));
				}

				if (_soupMatcher.Matches(entity)) {
					ExecuteEvents.Execute<ISoupVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnSoupChanged(entity));
				}

				if (_friedMushroomMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IFriedMushroomVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnFriedMushroomChanged(entity));
				}

				if (_potMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IPotVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnPotChanged(entity));
				}

				if (_regenablePotMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IRegenablePotVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnRegenablePotChanged(entity));
				}

				if (_fillablePotMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IFillablePotVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnFillablePotChanged(entity));
				}

				if (_customerMatcher.Matches(entity)) {
					ExecuteEvents.Execute<ICustomerVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnCustomerChanged(entity));
				}

				if (_orderMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IOrderVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnOrderChanged(entity));
				}

				if (_delayOrderMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IDelayOrderVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnDelayOrderChanged(entity));
				}

				if (_draggableMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IDraggableVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnDraggableChanged(entity));
				}

				if (_droppableMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IDroppableVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnDroppableChanged(entity));
				}

				if (_occupableSpotMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IOccupableSpotVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnOccupableSpotChanged(entity));
				}

				if (_cookableMatcher.Matches(entity)) {
					ExecuteEvents.Execute<ICookableVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnCookableChanged(entity));
				}

				if (_levelMatcher.Matches(entity)) {
					ExecuteEvents.Execute<ILevelVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnLevelChanged(entity));
				}

				// Every matcher includes View, so a match guarantees entity.view is present before
				// its GameObject is read; an entity whose View was removed after being collected
				// matches nothing and is skipped.
				if (_pickableGoldMatcher.Matches(entity)) {
					ExecuteEvents.Execute<IPickableGoldVisualHandler>(entity.view.GameObject, null,
						(handler, data) => handler.OnPickableGoldChanged(entity));
				}
			}
		}
	}
}
