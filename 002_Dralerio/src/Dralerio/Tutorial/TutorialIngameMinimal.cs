/*
 * Runs a tutorial with no gameplay-driven triggers. At step 0 it stops burning, regenerators,
 * order timers, customers, level time and input. When the step index reaches the count given to
 * SetData, it turns all of them back on and removes itself.
 */
using Entitas;
using Dralerio;
using Dralerio.Component.Wave;
using Dralerio.System.Wave;
using UnityEngine.Scripting;

namespace Dralerio.Tutorial
{
	public class TutorialIngameMinimal : TutorialBase
	{
		private string _id;
		private int _steps;

		/// <summary>
		/// If _steps is left at 0, step 0 takes the first branch, so the restoring branch is never
		/// reached.
		/// </summary>
		public void SetData(string id, int steps)
		{
			_id = id;
			_steps = steps;
		}
		
		protected override void Init()
		{
		}

		protected override void OnTutorialEvent(TutorialEventData tutorialEventData)
		{
			int stepIndex = tutorialEventData.StepIndex;
			LevelSystemConfigComponent config = GamePool.levelSystemConfig;

			if (stepIndex == 0)
			{
				config.EnableBurnFood = false;
				config.EnableRegenerators = false;
				config.EnableOrderTimeElapse = false;
				config.EnableCustomerAdvance = false;
				config.EnableLevelTimeAdvance = false;
				config.EnableInputProcessing = false;
			}
			else if (stepIndex == _steps)
			{
				config.StaticFirstCustomerSpot = -1;
				config.EnableBurnFood = true;
				config.EnableRegenerators = true;
				config.EnableOrderTimeElapse = true;
				config.EnableCustomerAdvance = true;
				config.EnableLevelTimeAdvance = true;
				config.EnableInputProcessing = true;

				Destroy(this);
			}

			var configEntity = GamePool.levelSystemConfigEntity;
			configEntity.TriggerComponentReplacement(GameplayComponentIds.LevelSystemConfig);
		}

		protected override void OnOnEntityAdded(Group group, Entity entity, int index, IComponent component)
		{
		}
	}
}
