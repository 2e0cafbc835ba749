using UnityEngine;
using System.Collections;
using DG.Tweening;
using Dralerio.Component;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Utilities;

namespace Dralerio.Tutorial {
	/// <summary>
	/// Starts the achievement tutorial from OnShow when its conditions are met, and sets the
	/// manager's terminate flag at step 1 when asked to.
	/// </summary>
	public class TutorialAchievement : MonoBehaviour {
		/// <summary>
		/// Static, so any code can request that the next run of "achievement_1" ends at step 1; it
		/// is never reset here.
		/// </summary>
		public static bool terminateTutorial;
		const string achievementTutorialId = "achievement";

		private Player player;
		private bool isListening;


		/// <summary>
		/// Each check returns quietly, so OnShow can be called on every show. It starts only on
		/// stage "dralerioi", when no tutorial is running, when "achievement" is not done, when
		/// "sandwich" is done, and with at least 150 gold.
		/// </summary>
		public void OnShow() {
			#region acceptance checks
			Component.GameData.Stage stage = StatHelper.GetStage();

			if (stage.Id != "dralerioi") {
				return;
			}

			if (TutorialManager.Instance.IsTutorialRunning()) {
				return;
			}

			// if old tut is done dont run new tut
			if (StatHelper.GetTutorialProgress(achievementTutorialId)) {
				return;
			}

			if (!StatHelper.GetTutorialProgress("sandwich")) {
				return;
			}

			player = Entitas.Pools.sharedInstance.data.player;
			
			if (player.Gold < 150) {
				return;
			}
			#endregion

			// Runs only when applyNewTutorial is true, so inside the block the ternary always
			// picks "achievement_1". The tutorial then jumps straight to step 4.
			if (Kernel.Instance.applyNewTutorial) {
				TutorialManager.Instance.ShowTutorial(!Kernel.Instance.applyNewTutorial ? achievementTutorialId : achievementTutorialId + "_1");
				TutorialManager.Instance.Skip(4);
			}
		}

		private void OnEnable() {
			StartCoroutine(Init());
		}

		/// <summary>
		/// Waits frame by frame until the manager exists, so the order of Awake calls between
		/// objects does not matter.
		/// </summary>
		IEnumerator Init() {
			if (isListening) {
				yield break;
			}
			while (TutorialManager.Instance == null) {
				yield return null;
			}
			TutorialManager.Instance.Event.AddListener(OnTutorialEvent);
			isListening = true;
		}

		/// <summary>
		/// Assumes TutorialManager.Instance still exists when this object is destroyed.
		/// </summary>
		private void OnDestroy() {
			TutorialManager.Instance.Event.RemoveListener(OnTutorialEvent);
		}

		void OnTutorialEvent(TutorialEventData eventData) {
			if (eventData.TutorialId == achievementTutorialId + "_1") {
                if (eventData.StepIndex == 1 && terminateTutorial) {
                    TutorialManager.Instance.terminate = true;
                }
            }
		}
	}
}
