/*
 * Drives the bread-and-koobideh tutorial by changing level config at set step indices and by
 * turning gameplay entities into named game events. Init builds six groups over the game pool and
 * registers them. Entities added to those groups reach OnOnEntityAdded, which sends a
 * CholoTutorialEvent name through SendGameEvent when the entity involves bread or koobideh.
 * OnTutorialEvent reacts to step changes by pausing and resuming customers, level time, input,
 * burning and order timers.
 */
using Entitas;
using Dralerio;
using Dralerio.Component.Material;
using Dralerio.Component.Wave;
using Dralerio.Event.Cooking;
using Dralerio.Event.Material;
using Dralerio.System.Wave;
using System.Linq;
using UnityEngine.Scripting;

namespace Dralerio.Tutorial
{
	public class TutorialCholo : TutorialBase
	{
		private Group _visibleOrdersGroup;
		private Group _cookeEventGroup;
		private Group _spawnMaterialGroup;
		private Group _completeCholoGroup;
		private Group _fillablePotGroup;
		private Group _draggableMaterialGroup;

		/// <summary>
		/// Converts the enum to its member name, the string form the base SendGameEvent takes.
		/// </summary>
		private void SendGameEvent(CholoTutorialEvent tutorialEvent)
		{
			SendGameEvent(tutorialEvent.ToString());
		}

		protected override void Init()
		{
			// Matches orders only once they also hold a View, so the arrival event concerns orders
			// that have a visible representation.
			_visibleOrdersGroup = GamePool.GetGroup(Matcher.AllOf(GameplayMatcher.Order, GameplayMatcher.View));
			_cookeEventGroup = GamePool.GetGroup(GameplayMatcher.CookEvent);
			_spawnMaterialGroup = GamePool.GetGroup(GameplayMatcher.SpawnMaterialEvent);
			_completeCholoGroup = GamePool.GetGroup(GameplayMatcher.CompleteCholoEvent);
			_fillablePotGroup = GamePool.GetGroup(Matcher.AllOf(GameplayMatcher.Filler, GameplayMatcher.Material, GameplayMatcher.Pot));
			_draggableMaterialGroup = GamePool.GetGroup(Matcher.AllOf(GameplayMatcher.Material, GameplayMatcher.Draggable, GameplayMatcher.View));

			RegisterGroup(_visibleOrdersGroup);
			RegisterGroup(_cookeEventGroup);
			RegisterGroup(_spawnMaterialGroup);
			RegisterGroup(_completeCholoGroup);
			RegisterGroup(_fillablePotGroup);
			RegisterGroup(_draggableMaterialGroup);
		}

		/// <summary>
		/// Step 0 lets customers and level time run with input off, fixes the first customer spot
		/// at 1, and stops burning and order timers. Step 1 freezes customers and time and enables
		/// input. Steps 2 to 6 change no config here.
		/// </summary>
		protected override void OnTutorialEvent(TutorialEventData tutorialEventData)
		{
			int stepIndex = tutorialEventData.StepIndex;
			LevelSystemConfigComponent config = GamePool.levelSystemConfig;

			if (stepIndex == 0)
			{
				config.StaticFirstCustomerSpot = 1;
				config.EnableBurnFood = false;
				config.EnableOrderTimeElapse = false;
				config.EnableCustomerAdvance = true;
				config.EnableLevelTimeAdvance = true;
				config.EnableInputProcessing = false;
			}
			else if (stepIndex == 1)
			{
				config.EnableCustomerAdvance = false;
				config.EnableLevelTimeAdvance = false;
				config.EnableInputProcessing = true;
			}
			else if (stepIndex == 7)
			{
				// Step 7 switches back the settings changed at step 0: the first customer spot
				// goes to -1 and burning, order timers, customers and level time run again. Input
				// stays enabled from step 1.
				config.StaticFirstCustomerSpot = -1;
				config.EnableCustomerAdvance = true;
				config.EnableLevelTimeAdvance = true;
				config.EnableBurnFood = true;
				config.EnableOrderTimeElapse = true;

				Destroy(this);
			}

			// Runs for every step, including steps that changed no field, after the shared config
			// component was edited in place above.
			var configEntity = GamePool.levelSystemConfigEntity;
			configEntity.TriggerComponentReplacement(GameplayComponentIds.LevelSystemConfig);
		}

		/// <summary>
		/// Groups are tested in a fixed order and only the first group containing the entity is
		/// handled. An entity that is both a fillable pot and a draggable view therefore raises
		/// only the pot event.
		/// </summary>
		protected override void OnOnEntityAdded(Group group, Entity entity, int index, IComponent component)
		{
			if (_visibleOrdersGroup.ContainsEntity(entity))
			{
				OrderComponent order = entity.order;
				// A null Choloes list counts as no cholo. The event fires when any cholo in the
				// order has koobideh as its meal.
				if (order.Data.Choloes != null && order.Data.Choloes.Any(choloComponent => choloComponent.Meal == MealType.Koobideh))
				{
					SendGameEvent(CholoTutorialEvent.CustomerCholoArrived);
				}
			}
			else if (_spawnMaterialGroup.ContainsEntity(entity))
			{
				SpawnMaterialEvent spawnMaterial = entity.spawnMaterialEvent;
				if (spawnMaterial.Material.Type == MaterialType.Meal && spawnMaterial.Material.ExactType == (int)MealType.Koobideh)
				{
					SendGameEvent(CholoTutorialEvent.MealKoobidehSpawned);
				}
			}
			else if (_cookeEventGroup.ContainsEntity(entity))
			{
				CookEvent cookEvent = entity.cookEvent;
				// The material is read from the entity being cooked, which the event references,
				// not from the event entity itself.
				MaterialComponent materialComponent = cookEvent.Entity.material;
				if (cookEvent.Stage == Dralerio.Component.Cooking.CookingStage.Cooked &&
				    materialComponent.Type == MaterialType.Meal &&
				    materialComponent.ExactType == (int)MealType.Koobideh)
				{
					SendGameEvent(CholoTutorialEvent.MealKoobidehCooked);
				}
			}
			else if (_completeCholoGroup.ContainsEntity(entity))
			{
				CompleteCholoEvent completeCholo = entity.completeCholoEvent;
				MaterialComponent materialComponent = completeCholo.MaterialEntity.material;

				// Each event carries one material entity. Bread and koobideh map to different
				// events, and any other material sends nothing.
				if (materialComponent.Type == MaterialType.CholoBase && materialComponent.ExactType == (int)CholoBase.Bread)
				{
					SendGameEvent(CholoTutorialEvent.CholoGotBread);
				}
				else if (materialComponent.Type == MaterialType.Meal && materialComponent.ExactType == (int)MealType.Koobideh)
				{
					SendGameEvent(CholoTutorialEvent.CholoGotKoobideh);
				}
			}
			else if (_fillablePotGroup.ContainsEntity(entity))
			{
				MaterialComponent materialComponent = entity.material;
				FillerComponent fillerComponent = entity.filler;
				// A bread pot entering the group with its filler disabled sends nothing.
				if (fillerComponent.Enabled &&
				    materialComponent.Type == MaterialType.CholoBase &&
				    materialComponent.ExactType == (int)CholoBase.Bread)
				{
					SendGameEvent(CholoTutorialEvent.FurnaceBeginsToFill);
				}
			}
			else if (_draggableMaterialGroup.ContainsEntity(entity))
			{
				MaterialComponent materialComponent = entity.material;

				if (materialComponent.Type == MaterialType.CholoBase &&
				    materialComponent.ExactType == (int)CholoBase.Bread)
				{
					SendGameEvent(CholoTutorialEvent.BreadReady);
				}
			}
		}
	}
}
