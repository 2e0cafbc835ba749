/*
 * Shows one interior upgradable as a list item that switches between a small and a big layout when
 * selected. UpdateView draws the finished-level bullets for the visible layout. In the big layout
 * only, it also sets a level slider and an upgrade button, priced either for a regular upgrade or
 * for a gem-paid fast finish of one in progress. OnUpgradeButton uses the same in-progress test to
 * pick between InteriorUpgradeController's two actions. OnShow and OnHide register a redraw on
 * player change and run a per-frame coroutine that shows the countdown and blinks the bullet being
 * built in both layouts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DoozyUI;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views {
	public class InteriorUpgradePopupView : MonoBehaviour {

		[Header("Small Popup")]
		public GameObject SmallRoot;
		public GameObject[] SmallBulletGameObjects;
		public Image[] SmallBulletOnImages;

		[Header("Big Popup")]
		public GameObject BigRoot;
		public RTLTextMeshPro NameText;
		public GameObject[] BigBulletGameObjects;
		public Image[] BigBulletOnImages;

		[Header("Upgrade Button")]
		public Button UpgradeButton;
		public Image UpgradeIcon;
		public Image FastUpgradeIcon;
		public GameObject UpgradeGemGameObject;
		public RTLTextMeshPro UpgradeGemText;
		public GameObject UpgradeGoldGameObject;
		public RTLTextMeshPro UpgradeGoldText;
		public GameObject UpgradeFreeGameObject;

		[Header("Timer")]
		public GameObject TimerRoot;
		public RTLTextMeshPro TimerText;

		[Header("Development Only")]
		public Slider LevelSlider;

		private string _id;
		/// <summary>
		/// Picks which layout UpdateView refreshes; only the big layout shows prices and the
		/// slider.
		/// </summary>
		private bool _selected;

		private Coroutine _timerViewCoroutine;

		public void SetId(string id){
			_id = id;
			UpdateView();
		}

		/// <summary>
		/// Sends a UI game event naming the new state, then shows only the matching layout and
		/// redraws it.
		/// </summary>
		public void OnSelectedChanged(bool value){
			_selected = value;
			UIManager.SendGameEvent(_selected ? "InteriorItemSelected" : "InteriorItemUnselected");
			SmallRoot.SetActive(!value);
			BigRoot.SetActive(value);
			UpdateView();
		}

		private IEnumerator UpdateTimerView() {
			TimerRoot.SetActive(false);

			var stage = StatHelper.GetStage();
			var playerStage = StatHelper.GetPlayerStageData();
			while (string.IsNullOrEmpty(_id) || !playerStage.InteriorUpgradables.ContainsKey(_id)) yield return new WaitForEndOfFrame();
			var playerUpgradable = playerStage.InteriorUpgradables[_id];
			var upgradable = stage.InteriorUpgradables[_id];

			while (true) {
				TimerRoot.SetActive(playerUpgradable.InProgress);
				var level = playerUpgradable.Progress;
				if (level < upgradable.Upgrades.Length) {
					// Both layouts' bullets are updated here, since either may become visible.
					SmallBulletOnImages[level].enabled = playerUpgradable.InProgress;
					BigBulletOnImages[level].enabled = playerUpgradable.InProgress;
				}

				if (!playerUpgradable.InProgress) {
					yield return new WaitForEndOfFrame();
				} else {
					if (!DOTween.IsTweening(SmallBulletOnImages[level])) {
						SmallBulletOnImages[level].DOFade(0, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
					}
					if (!DOTween.IsTweening(BigBulletOnImages[level])) {
						BigBulletOnImages[level].DOFade(0, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
					}
					var nextUpgrade = upgradable.Upgrades[level];
					// UpgradeDuration times 60 gives seconds; e.g. 2 gives 120 s, and 45 s after
					// the UTC start 75 s remain, shown as 1:15. The cast throws if the upgrade is
					// not a LazyUpgrade.
					var duration = ((LazyUpgrade)nextUpgrade.Key).UpgradeDuration * 60;
					var startTime = DateTime.FromBinary(playerUpgradable.StartedTime);
					var elapsed = DateTime.UtcNow - startTime;
					var remaining = TimeSpan.FromSeconds(duration) - elapsed;
					// Hours are shown only once the remainder reaches one hour.
					if (remaining.Hours == 0) {
						TimerText.text = $"{remaining.Minutes}:{remaining.Seconds}";
					} else {
						TimerText.text = $"{remaining.Hours}:{remaining.Minutes}:{remaining.Seconds}";
					}
					yield return new WaitForEndOfFrame();
				}
			}
		}

		public void OnInfoButton() {
			// The id is handed to the info popup before the click that shows it, so the popup
			// opens already filled for this item.
			InteriorUpgradeInfoPopupView.Instance.SetId(_id);
			UIManager.SendButtonClick("ShowInteriorUpgradeInfoPopup", true, false, gameObject, new List<string> { "InteriorUpgradeInfoPopup" });
		}

		public void OnUpgradeButton() {
			var playerStage = StatHelper.GetPlayerStageData();
			Dralerio.Component.PlayerData.Upgradable playerUpgradable;
			// TryGetValue leaves null when the player has no entry, which the next line treats as
			// not in progress.
			playerStage.InteriorUpgradables.TryGetValue(_id, out playerUpgradable);
			if (playerUpgradable?.InProgress ?? false) {
				InteriorUpgradeController.Instance.FastUpgrade(_id);
			} else {
				InteriorUpgradeController.Instance.Upgrade(_id);
			}
		}

		private void UpdateView() {
			if (string.IsNullOrEmpty(_id)) return;
			var level = StatHelper.GetInteriorLevel(_id);
			var stage = StatHelper.GetStage();
			var upgradable = stage.InteriorUpgradables[_id];
			NameText.text = upgradable.Name;
			// Only the visible layout's bullets are redrawn; the hidden one is refreshed when
			// OnSelectedChanged redraws after a switch.
			if (!_selected) {
				for (var i = 0; i < SmallBulletOnImages.Length; i++) {
					SmallBulletOnImages[i].enabled = i < level;
					if (i < level) {
						SmallBulletOnImages[i].DOKill();
						SmallBulletOnImages[i].color = Color.white;
					}
				}
			} else {
				for (var i = 0; i < BigBulletOnImages.Length; i++) {
					BigBulletOnImages[i].enabled = i < level;
					if (i < level) {
						BigBulletOnImages[i].DOKill();
						BigBulletOnImages[i].color = Color.white;
					}
				}
				// The slider spans 0 to the number of upgrades and sits at the current level.
				LevelSlider.maxValue = upgradable.Upgrades.Length;
				LevelSlider.value = level;
				if (level < upgradable.Upgrades.Length) {
					var playerStage = StatHelper.GetPlayerStageData();
					Dralerio.Component.PlayerData.Upgradable playerUpgradable;
					playerStage.InteriorUpgradables.TryGetValue(_id, out playerUpgradable);
					if (playerUpgradable?.InProgress ?? false) {
						UpgradeIcon.enabled = false;
						FastUpgradeIcon.enabled = true;

						// While an upgrade runs, the button finishes it for gems, at the price the
						// controller reports.
						var fastUpgradeCost = InteriorUpgradeController.Instance.GetFastUpgradeCost(_id);
						UpgradeGemGameObject.SetActive(true);
						UpgradeGoldGameObject.SetActive(false);
						UpgradeFreeGameObject.SetActive(false);

						UpgradeGemText.text = fastUpgradeCost.ToString();
					} else {
						UpgradeIcon.enabled = true;
						FastUpgradeIcon.enabled = false;

						// Otherwise entry level holds the next upgrade's price, and the free
						// marker shows only when both gem and gold are zero.
						var pair = upgradable.Upgrades[level];
						var gem = pair.Key.Gem;
						var gold = pair.Key.Gold;
						UpgradeFreeGameObject.SetActive(gem == 0 && gold == 0);
						UpgradeGemGameObject.SetActive(gem > 0);
						UpgradeGoldGameObject.SetActive(gold > 0);

						UpgradeGemText.text = gem.ToString();
						UpgradeGoldText.text = gold.ToString();
					}
				} else {
					// Fully upgraded: no icon and no price is shown.
					UpgradeIcon.enabled = false;
					FastUpgradeIcon.enabled = false;
					UpgradeGemGameObject.SetActive(false);
					UpgradeGoldGameObject.SetActive(false);
					UpgradeFreeGameObject.SetActive(false);
				}
			}
		}

		private void OnPlayerChanged(Player player) {
			UpdateView();
		}

		public void OnShow() {
			Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
			_timerViewCoroutine = StartCoroutine(UpdateTimerView());
		}

		/// <summary>
		/// Expects a prior OnShow, whose listener and coroutine it removes.
		/// </summary>
		public void OnHide() {
			Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
			StopCoroutine(_timerViewCoroutine);
			_timerViewCoroutine = null;
		}
	}
}
