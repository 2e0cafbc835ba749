/*
 * Holds one tutorial's authored step list as a Unity asset, plus the per-step navigation, visual
 * and timing settings that TutorialManager reads.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

namespace Dralerio.Tutorial
{
	[Serializable]
	public class TutorialStep
	{
		/// <summary>
		/// Not saved. Init fills it with the array position, which the manager uses to compute next
		/// and previous steps.
		/// </summary>
		[NonSerialized]
		public int Index;

		public bool Hidden;
		public string TextId;

		[Header("Navigation")]
		public TutorialAdvanceType AdvanceType;

		public string AdvanceId;
		public TutorialAdvanceType BackType;
		public string BackId;
		public bool BackButtonEnabled;

		[Header("Visual")]
		public string SpotId;

		public TutorialDirection Direction;
		public HighlightType HighlightType;
		public bool hideDarkPanel;

		[Header("Finger Animation")] 
		public FingerAnimation FingerAnimation;

		/// <summary>
		/// Zero or less means no timed advance.
		/// </summary>
		public float AutoAdvanceTime = -1;
		public int BackCount = 1;
	}

	[CreateAssetMenu(fileName = "Tutorial", menuName = "Game Data/Tutorial Data", order = 1)]
	public class TutorialData : ScriptableObject
	{
		public string Id;
		public TutorialStep[] Steps;
		/// <summary>
		/// At -1, completion is recorded when the tutorial ends; otherwise it is recorded on
		/// advancing to this index.
		/// </summary>
		public int DoneStep = -1;

		public void Init()
		{
			for (int i = 0; i < Steps.Length; i++)
			{
				TutorialStep step = Steps[i];
				step.Index = i;
			}
		}

		/// <summary>
		/// Editor command that inserts an empty step at index 0 and moves each step down one place.
		/// </summary>
		[ContextMenu("Shift One Down")]
		private void ShiftOneDown()
		{
			Array.Resize(ref Steps, Steps.Length + 1);
			for (int i = Steps.Length - 1; i > 0; i--)
			{
				Steps[i] = Steps[i - 1];
			}

			Steps[0] = new TutorialStep();
		}
	}
}
