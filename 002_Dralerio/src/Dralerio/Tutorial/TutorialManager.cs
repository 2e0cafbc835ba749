/*
 * Runs one tutorial at a time. ShowTutorial picks the TutorialData by id, caches scene spots and
 * advances to the first step. Each step is then shown through View and announced through Event.
 * Steps move on by button names, game event names, auto-advance timers or Skip. Each move sets
 * _inTransition and completes in an end-of-frame coroutine, and button and game events arriving
 * meanwhile are ignored. Reaching Steps.Length, or the terminate flag, closes the view and
 * announces StepIndex equal to the step count.
 */
using System;
using System.Collections;
using System.Linq;
using DoozyUI;
using Entitas;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Scripting;

namespace Dralerio.Tutorial
{
	/// <summary>
	/// The manager reuses one instance for every invocation and changes its fields each time.
	/// StepIndex -1 means started, and Steps.Length means ended.
	/// </summary>
	public class TutorialEventData
	{
		public string TutorialId;
		public int StepIndex;
	}

	[Serializable] public class TutorialEvent : UnityEvent<TutorialEventData> {}
	public class TutorialManager : MonoBehaviour
	{
		public TutorialData[] Tutorials;
		public TutorialView View;
		public TutorialView View_1; // for inversed tutorial.
		public static TutorialManager Instance { get; private set; }
		
		public TutorialEvent Event;
		[HideInInspector] public bool terminate;

		private Coroutine _cachedAutoAdvanceCoroutine;
		private TutorialEventData _cachedEventData;
		private TutorialSpot[] _spots;
		
		private TutorialData _currentTutorial;
		private TutorialStep _currentStep;
		
		private const string TutorialTapButtonname = "TutorialTap";
		private float _lastTransitionTime;
		private bool _inTransition;
		private bool _skipCommandIsWaiting;

		public bool IsTutorialRunning()
		{
			return _currentTutorial != null;
		}
		
		/// <summary>
		/// Init gives every step its Index before any tutorial is shown, which Advance and Back
		/// depend on.
		/// </summary>
		private void Awake()
		{
			if (Event == null)
				Event = new TutorialEvent();
			_cachedEventData = new TutorialEventData();
			Instance = this;
			for (int i = 0; i < Tutorials.Length; i++)
			{
				Tutorials[i].Init();
			}
		}

		public void SetView()
		{
			if (Kernel.Instance.applyNewTutorial)
				View = View_1;
		}

		public TutorialSpot GetSpot(string id)
		{
			for (int i = 0; i < _spots.Length; i++)
			{
				if (_spots[i].Id == id)
				{
					return _spots[i];
				}
			}

			return null;
		}
		
		/// <summary>
		/// A TutorialTap within 1.5 s of ShowStep is dropped: a tap 1.2 s later is ignored, while
		/// one at 1.6 s counts. Other button names are not delayed. When a name matches both
		/// AdvanceId and BackId, advancing wins.
		/// </summary>
		public void OnButtonClick(string buttonName)
		{
			if (_inTransition)
			{
				return;
			}

			float time = Time.realtimeSinceStartup - _lastTransitionTime;
			if (time < 1.5f && buttonName == TutorialTapButtonname)
			{
				return;
			}

			if (_currentStep == null)
			{
				return;
			}
			
			if (_currentStep.AdvanceType == TutorialAdvanceType.Button && _currentStep.AdvanceId == buttonName)
			{
				Advance(1);
			}
			else if (_currentStep.BackType == TutorialAdvanceType.Button && _currentStep.BackId == buttonName)
			{
				Back(_currentStep.BackCount);
			}
		}
		
		public void OnGameEvent(string eventName)
		{
			if (_inTransition)
			{
				return;
			}

			if (_currentStep == null)
			{
				return;
			}

			if (_currentStep.AdvanceType == TutorialAdvanceType.GameEvent && _currentStep.AdvanceId == eventName)
			{
				Advance(1);
			}
			else if (_currentStep.BackType == TutorialAdvanceType.GameEvent && _currentStep.BackId == eventName)
			{
				Back(_currentStep.BackCount);
			}
		}

		/// <summary>
		/// GetSpot reads this array, so it must run first. FindObjectsOfTypeAll also returns
		/// inactive objects.
		/// </summary>
		public void CacheSpots()
		{
			_spots = (TutorialSpot[])UnityEngine.Object.FindObjectsOfTypeAll(typeof(TutorialSpot));
		}
		
		public void ShowTutorial(string id)
		{
			SetView();
			
			// Single throws when no tutorial, or more than one, has this id.
			TutorialData tutorialData = Tutorials.Single(data => data.Id == id);

			CacheSpots();
			
			_currentTutorial = tutorialData;

			GameAnalytics.NewDesignEvent(string.Format("Tutorial:{0}:Start", _currentTutorial.Id));
			GA_TutorialEvents.instance.Subscribe();
			_cachedEventData.TutorialId = _currentTutorial.Id;
			// With _currentStep null after End or Terminate, Advance(1) computes 1 - 1 = 0 and
			// shows the first step.
			_cachedEventData.StepIndex = -1;
			Event.Invoke(_cachedEventData);
			
			Advance(1);
		}
		
		private void ShowStep(int index)
		{
			_currentStep = _currentTutorial.Steps[index];
			View.SetData(_currentStep);

			if (_currentStep.BackButtonEnabled)
			{
				UIManager.EnableBackButton();
			}
			else
			{
				UIManager.DisableBackButton();
			}
			
			_cachedEventData.StepIndex = index;
			Event.Invoke(_cachedEventData);

			// Stops any timer from the previous step before starting a new one.
			if (_cachedAutoAdvanceCoroutine != null)
			{
				StopCoroutine(_cachedAutoAdvanceCoroutine);
				_cachedAutoAdvanceCoroutine = null;
			}

			if (_currentStep.AutoAdvanceTime > 0)
			{
				_cachedAutoAdvanceCoroutine = StartCoroutine(AutoAdvanceCoroutine());
			}
			
			_lastTransitionTime = Time.realtimeSinceStartup;
		}
		
		private IEnumerator AutoAdvanceCoroutine()
		{
			// Records the step so that a timer outliving its step does not advance a later one.
			int startingStepIdx = _currentStep.Index;

			yield return new WaitForSecondsRealtime(_currentStep.AutoAdvanceTime);

			if(_currentStep == null || _currentStep.Index != startingStepIdx || _inTransition)
			{
				yield break;
			}

			Advance(1);
		}

		private IEnumerator AdvanceCoroutine(int steps)
		{
			yield return new WaitForEndOfFrame();
			
			if (_currentStep != null)
			{
				// Reverses the back-button state that ShowStep set for the outgoing step.
				if (_currentStep.BackButtonEnabled)
				{
					UIManager.DisableBackButton();
				}
				else
				{
					UIManager.EnableBackButton();
				}
			}
			int index = _currentStep != null ? _currentStep.Index + steps : steps -1;

			// With DoneStep 3, completion is stored when advancing to step 3, before the tutorial
			// ends.
			if (index == _currentTutorial.DoneStep && _currentTutorial.DoneStep >= 0)
			{
				MarkTutorialAsdone(true);
			}

			if (terminate)
			{
				Terminate();
				yield break;
			}
			
			// With 5 steps, advancing from step 4 gives 5, which ends the tutorial instead of
			// indexing past the array.
			if (index == _currentTutorial.Steps.Length)
			{
				End(true);
				_inTransition = false;
				yield break;
			}

			ShowStep(index);
			_inTransition = false;
		}

		public void Skip(int steps)
		{
			StartCoroutine(SkipCoroutine(steps));
		}

		private IEnumerator SkipCoroutine(int steps)
		{
			// While this flag is set, the next Advance call is swallowed and clears the flag,
			// ending the wait. This coroutine's own Advance then runs in its place.
			_skipCommandIsWaiting = true;
			while (_inTransition && _skipCommandIsWaiting)
			{
				yield return null;
			}

			_skipCommandIsWaiting = false;
			Advance(steps);
		}

		private void Advance(int steps)
		{
			if (_skipCommandIsWaiting)
			{
				_skipCommandIsWaiting = false;
				return;
			}
			// Set synchronously, so input arriving before the coroutine finishes is ignored.
			_inTransition = true;
			StartCoroutine(AdvanceCoroutine(steps));
		}

		private IEnumerator BackCoroutine(int steps)
		{
			yield return new WaitForEndOfFrame();

			if (_currentStep.BackButtonEnabled)
			{
				UIManager.DisableBackButton();
			}
			else
			{
				UIManager.EnableBackButton();
			}

			Debug.LogFormat("Reverted back button for step [{0}] : {1} -> {2}", _currentStep.Index,
				!_currentStep.BackButtonEnabled, !UIManager.backButtonDisabled);

			// From step 4 with BackCount 2, step 2 is shown.
			int index = _currentStep.Index - steps;
			ShowStep(index);
			_inTransition = false;
		}

		private void Back(int steps)
		{
			_inTransition = true;
			StartCoroutine(BackCoroutine(steps));
		}

		private void MarkTutorialAsdone(bool success)
		{
			if (success)
			{
				GameAnalytics.NewDesignEvent(string.Format("Tutorial:{0}:Done", _currentTutorial.Id));
				string id = _currentTutorial.Id;
				// "interior_1" becomes "interior", so the variant records the same progress key as
				// the original.
				if (id.EndsWith("_1"))
				{
					id = id.Remove(id.Length - 2);
				}
				StatHelper.SetTutorialDone(id);
				
				var playerData = Pools.sharedInstance.data.player;
				DataSerialization.SavePlayerData(playerData);
			}
			else
			{
				GameAnalytics.NewDesignEvent(string.Format("Tutorial:{0}:Failed", _currentTutorial.Id));
			}
		}
		
		private void End(bool success)
		{
			_cachedEventData.StepIndex = _currentTutorial.Steps.Length;
			Event.Invoke(_cachedEventData);
			
			// When DoneStep is set, completion was already stored during advancing.
			if (_currentTutorial.DoneStep == -1)
			{
				MarkTutorialAsdone(success);
			}
			
			View.Close();
			_currentTutorial = null;
			_currentStep = null;
		}

		private void Terminate()
		{
			_cachedEventData.StepIndex = _currentTutorial.Steps.Length;
			Event.Invoke(_cachedEventData);
			View.Close();
			_currentTutorial = null;
			_currentStep = null;
			_inTransition = false;
			terminate = false;
		}
	}
}
