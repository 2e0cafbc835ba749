/*
 * Handles the interior screen's part of the "interior" tutorial and its "interior_1" variant.
 * Start removes the component when progress is already recorded. OnShow subscribes to tutorial
 * events and starts one of the two tutorials. OnTutorialEvent scrolls the view and tracks upgrade
 * progress by step index.
 */
using System.Collections;
using DG.Tweening;
using Entitas;
using Dralerio;
using Dralerio.Component.Currency;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace Dralerio.Tutorial
{
	public class TutorialInterior : MonoBehaviour
	{
		public ScrollRect InteriorScrollRect;

		private const string TutorialId = "interior";

		bool upgraded = false;

		private void Start()
		{
			bool tutorialCompleted = StatHelper.GetTutorialProgress(TutorialId);
			if (tutorialCompleted)
			{
				Destroy(this);
			}
		}

		public void OnShow()
		{
			TutorialManager.Instance.Event.AddListener(OnTutorialEvent);
			Pool dataPool = Pools.sharedInstance.data;
			var playerData = dataPool.player;
			TutorialManager.Instance.ShowTutorial(Kernel.Instance.applyNewTutorial ? "interior_1" : TutorialId);
			// In the variant, a player with no gems gets one through an add-currency entity on the
			// data pool.
			if (playerData.Gem <= 0 && Kernel.Instance.applyNewTutorial)
			{
				var entity = dataPool.CreateEntity();
				entity.AddAddCurrency(CurrencyType.Gem, 1, CurrencySource.InitialResource, string.Empty);
			}
		}

		public void OnHide()
		{
			TutorialManager.Instance.Event.RemoveListener(OnTutorialEvent);
		}

		private void OnTutorialEvent(TutorialEventData tutorialEventData)
		{
			if (tutorialEventData.TutorialId != TutorialId && tutorialEventData.TutorialId != "interior_1")
			{
				return;
			}
			
			bool inversed_tutorial = tutorialEventData.TutorialId == "interior_1";
			if (tutorialEventData.StepIndex == 0)
			{
				InteriorScrollRect.horizontalNormalizedPosition = 0.5f;
			}
			else if (tutorialEventData.StepIndex == 2 + (inversed_tutorial ? -1 : 0))
			{
				InteriorScrollRect.DOHorizontalNormalizedPos(0f, 1f, false).SetEase(Ease.InOutCubic);
			}
			else if (tutorialEventData.StepIndex == 3 && inversed_tutorial)
			{
				StartCoroutine(AutoAdvanceIfDidntUpgrade());
			}
			else if (tutorialEventData.StepIndex == 5 && inversed_tutorial)
			{
				upgraded = true;
			}
			else if (tutorialEventData.StepIndex == 5 + (inversed_tutorial ? 1 : 0))
			{
				upgraded = true;
				Destroy(this);
			}
		}

		/// <summary>
		/// Realtime waiting keeps counting while time scale is zero. After 60 s without upgraded,
		/// the current step is skipped by one.
		/// </summary>
		private IEnumerator AutoAdvanceIfDidntUpgrade()
		{
			yield return new WaitForSecondsRealtime(60);

			if (!upgraded)
			{
				TutorialManager.Instance.Skip(1);
			}
		}
	}
}
