/*
 * Follow override that only logs a warning and performs no follow action.
 */
using Dralerio;
using UnityEngine;

namespace Dralerio.Ui.Views {
	public class IntentFollowButtonView : FollowButtonView {
		public string IntenrUrl;
		protected override void Follow() {
			Debug.LogWarning("Invoked a commented function: IntentFollowButtonView.Follow()");
		}
	}
}
