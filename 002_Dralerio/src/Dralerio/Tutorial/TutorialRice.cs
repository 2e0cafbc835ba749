/*
 * Drives the rice tutorial by changing level config at steps 0, 1 and 4 and by sending
 * RiceTutorialEvent names for matching entities. Init registers three groups: visible orders,
 * complete-cholo events and fillable pots. OnOnEntityAdded reports a rice order arriving, rice
 * added to a cholo, and a rice pot starting to fill or holding rice.
 */
using System.Linq;
using Entitas;
using Dralerio;
using Dralerio.Component.Material;
using Dralerio.Component.Wave;
using Dralerio.Event.Material;
using Dralerio.System.Wave;
using UnityEngine.Scripting;

namespace Dralerio.Tutorial
{
	public class TutorialRice : TutorialBase
	{
		private Group _visibleOrdersGroup;
		private Group _completeCholoGroup;
		private Group _fillablePotGroup;

		private void SendGameEvent(RiceTutorialEvent tutorialEvent)
		{
			SendGameEvent(tutorialEvent.ToString());
		}

		protected override void Init()
		{
			_visibleOrdersGroup = GamePool.GetGroup(Matcher.AllOf(GameplayMatcher.Order, GameplayMatcher.View));
			_completeCholoGroup = GamePool.GetGroup(GameplayMatcher.CompleteCholoEvent);
			_fillablePotGroup = GamePool.GetGroup(Matcher.AllOf(GameplayMatcher.Filler, GameplayMatcher.Material, GameplayMatcher.Pot));

			RegisterGroup(_visibleOrdersGroup);
			RegisterGroup(_completeCholoGroup);
			RegisterGroup(_fillablePotGroup);
		}
		
		/// <summary>
		/// Step 0 lets customers and level time run with input off and order timers stopped. Step 1
		/// freezes customers and time and enables input. Step 4 resumes them and order timers, then
		/// removes this component.
		/// </summary>
		protected override void OnTutorialEvent(TutorialEventData tutorialEventData)
		{
			int stepIndex = tutorialEventData.StepIndex;
			LevelSystemConfigComponent config = GamePool.levelSystemConfig;

			if (stepIndex == 0)
			{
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
			else if (stepIndex == 4)
			{
				config.EnableCustomerAdvance = true;
				config.EnableLevelTimeAdvance = true;
				config.EnableOrderTimeElapse = true;

				Destroy(this);
			}

			// Triggered for every step, including steps that changed no field.
			var configEntity = GamePool.levelSystemConfigEntity;
			configEntity.TriggerComponentReplacement(GameplayComponentIds.LevelSystemConfig);
		}
		
		protected override void OnOnEntityAdded(Group group, Entity entity, int index, IComponent component)
		{
			if (_visibleOrdersGroup.ContainsEntity(entity))
			{
				OrderComponent order = entity.order;
				// A null Choloes list counts as no cholo. The event fires when any cholo uses rice
				// as its base.
				if (order.Data.Choloes != null && order.Data.Choloes.Any(choloComponent => choloComponent.Base == CholoBase.Rice))
				{
					SendGameEvent(RiceTutorialEvent.CustomerCholoArrived);
				}
			}
			else if (_completeCholoGroup.ContainsEntity(entity))
			{
				CompleteCholoEvent completeCholo = entity.completeCholoEvent;
				MaterialComponent material = completeCholo.MaterialEntity.material;
				// Only a rice material in the completed cholo sends an event.
				if (material.Type == MaterialType.CholoBase && material.ExactType == (int) CholoBase.Rice)
				{
					SendGameEvent(RiceTutorialEvent.CholoGotRice);
				}
			}
			else if (_fillablePotGroup.ContainsEntity(entity))
			{
				MaterialComponent material = entity.material;
				if (material.Type == MaterialType.CholoBase && material.ExactType == (int) CholoBase.Rice)
				{
					// An enabled filler means filling has started. Otherwise a pot with Remaining
					// above 0 is reported ready, and an empty, non-filling pot sends nothing.
					if (entity.filler.Enabled)
					{
						SendGameEvent(RiceTutorialEvent.RicePotBeginsToFill);
					}
					else if (entity.pot.Remaining > 0)
					{
						SendGameEvent(RiceTutorialEvent.RiceReady);
					}
				}
			}
			
		}
	}
}
