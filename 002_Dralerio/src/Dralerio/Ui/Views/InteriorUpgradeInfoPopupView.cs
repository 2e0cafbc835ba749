/*
 * Fills the interior upgrade detail popup for one interior id: icon and name, level bullets, the
 * next upgrade's gem, gold and XP price, and four stat bars comparing the player's totals with the
 * stage totals. SetId stores the id and redraws, and while the popup is shown a player-change
 * listener redraws it again. OnShow and OnHide pair up to register that listener and to run a
 * per-frame coroutine. The coroutine swaps the upgrade button for a countdown and blinks a bullet
 * while an upgrade is in progress. Awake publishes the instance as a static, so other views can
 * set the id before opening the popup.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views {
	public class InteriorUpgradeInfoPopupView : MonoBehaviour {
		/// <summary>
		/// Set in Awake to the most recently awakened instance; other views reach the popup through
		/// it.
		/// </summary>
		[NonSerialized]
		public static InteriorUpgradeInfoPopupView Instance;

		public RTLTextMeshPro NameText;

		[Header("Timer")]
		public GameObject TimerRoot;
		public GameObject UpgradeButton;
		public RTLTextMeshPro TimerText;

		[Header("Gem Price")]
		public GameObject GemRoot;
		public RTLTextMeshPro GemText;

		[Header("Gold Price")]
		public GameObject GoldRoot;
		public RTLTextMeshPro GoldText;
		public GameObject PlusRoot;

		[Space]
		public GameObject UpgradeFreeGameObject;

		[Header("Icon")]
		public Image IconImage;
		public InteriorIcon[] Icons;

		[Space]
		public GameObject[] BulletGameObjects;
		public Image[] BulletImages;
		public RTLTextMeshPro XpText;

		[Header("Stats")]
		public Image ExtraCustomerCurrentBar;
		public Image ExtraCustomerNextBar;

		[Space]
		public Image TimeExtensionCurrentBar;
		public Image TimeExtensionNextBar;

		[Space]
		public Image ExtraTipCurrentBar;
		public Image ExtraTipNextBar;

		[Space]
		public Image TipTimeCurrentBar;
		public Image TipTimeNextBar;

		private Coroutine _timerViewCoroutine;

		private string _id;

		public void OnUpgradeButton() {
			InteriorUpgradeController.Instance.Upgrade(_id);
		}

		private void Awake() {
			Instance = this;
		}

		public void SetId(string id) {
			_id = id;
			UpdateView();
		}

		/// <summary>
		/// The current fill is the player's total over the stage total, and the next fill adds the
		/// change this upgrade brings; e.g. stage 10, player 4, current 2 and next 3 give 0.4 and
		/// 0.5.
		/// </summary>
		private void SetStatBar(Image currentBarImage, Image nextBarImage, float gameAggregate, float playerAggregate, float current, float next) {
			currentBarImage.fillAmount = playerAggregate / gameAggregate;
			nextBarImage.fillAmount = (playerAggregate + next - current) / gameAggregate;
		}

		/// <summary>
		/// A missing current or next stat counts as 0 for every bar.
		/// </summary>
		private void SetStatBars(InteriorStat gameAggregate, InteriorStat playerAggregate, InteriorStat current = null, InteriorStat next = null) {
			SetStatBar(ExtraCustomerCurrentBar, ExtraCustomerNextBar, gameAggregate.ExtraClientsIncrease, playerAggregate.ExtraClientsIncrease, current?.ExtraClientsIncrease ?? 0, next?.ExtraClientsIncrease ?? 0);
			SetStatBar(TimeExtensionCurrentBar, TimeExtensionNextBar, gameAggregate.CustomerWaitingTimeIncrease, playerAggregate.CustomerWaitingTimeIncrease, current?.CustomerWaitingTimeIncrease ?? 0, next?.CustomerWaitingTimeIncrease ?? 0);
			SetStatBar(ExtraTipCurrentBar, ExtraTipNextBar, gameAggregate.TipAmountIncrease, playerAggregate.TipAmountIncrease, current?.TipAmountIncrease ?? 0, next?.TipAmountIncrease ?? 0);
			SetStatBar(TipTimeCurrentBar, TipTimeNextBar, gameAggregate.TipTimeIncrease, playerAggregate.TipTimeIncrease, current?.TipTimeIncrease ?? 0, next?.TipTimeIncrease ?? 0);
		}

		private void UpdateView() {
			if (string.IsNullOrEmpty(_id)) return;
			var level = StatHelper.GetInteriorLevel(_id);
			var stage = StatHelper.GetStage();
			var playerStage = StatHelper.GetPlayerStageData();
			var upgradable = stage.InteriorUpgradables[_id];

			// Single throws unless exactly one icon entry has this id; the sprite index is clamped
			// to the last sprite for levels beyond the list.
			var interiorIcon = Icons.Single(interiorIcon => interiorIcon.Id == _id);
			IconImage.sprite = interiorIcon.LevelIcons[Mathf.Min(level, interiorIcon.LevelIcons.Length - 1)];

			NameText.text = upgradable.Name;

			// Bullets below the level stand for finished upgrades, so any blink tween from the
			// timer coroutine is killed and the colour reset to opaque white.
			for (var i = 0; i < BulletImages.Length; i++) {
				BulletImages[i].enabled = i < level;
				if (i < level) {
					BulletImages[i].DOKill();
					BulletImages[i].color = Color.white;
				}
			}

			var current = StatHelper.GetInteriorStat(_id);
			var gameAggregate = stage.AggregateInteriorStat;
			// Recomputes the player's aggregate stats before they are read, so the bars reflect
			// current upgrades.
			StageController.Instance.ComputeAggregateInteriorStats(playerStage);
			var playerAggregate = playerStage.AggregateInteriorStat;

			// Upgrades is indexed by the current level, so entry level holds the next upgrade's
			// price (Key) and the stat it grants (Value). At or past its length the interior is
			// fully upgraded and the price is hidden.
			if (level < upgradable.Upgrades.Length) {
				var pair = upgradable.Upgrades[level];
				var gem = pair.Key.Gem;
				var gold = pair.Key.Gold;
				var xp = pair.Key.Xp;
				// The free marker shows only when both prices are zero, and the plus sign only
				// when both are positive.
				UpgradeFreeGameObject.SetActive(gem == 0 && gold == 0);
				GemRoot.SetActive(gem > 0);
				GoldRoot.SetActive(gold > 0);
				PlusRoot.SetActive(gem > 0 && gold > 0);
				GemText.text = gem.ToString();
				GoldText.text = gold.ToString();
				XpText.text = xp.ToString();

				var next = pair.Value as InteriorStat;
				SetStatBars(gameAggregate, playerAggregate, current, next);
			} else {
				UpgradeFreeGameObject.SetActive(false);
				GemRoot.SetActive(false);
				GoldRoot.SetActive(false);
				PlusRoot.SetActive(false);
				SetStatBars(gameAggregate, playerAggregate, current);
			}
		}

		private void OnPlayerChanged(Player player) {
			UpdateView();
		}

		/// <summary>
		/// Waits frame by frame until an id is set and the player has an entry for it, then loops
		/// for as long as the coroutine runs.
		/// </summary>
		private IEnumerator UpdateTimerView() {
			UpgradeButton.SetActive(true);
			TimerRoot.SetActive(false);

			var stage = StatHelper.GetStage();
			var playerStage = StatHelper.GetPlayerStageData();
			while (string.IsNullOrEmpty(_id) || !playerStage.InteriorUpgradables.ContainsKey(_id)) yield return new WaitForEndOfFrame();
			var playerUpgradable = playerStage.InteriorUpgradables[_id];
			var upgradable = stage.InteriorUpgradables[_id];

			while (true) {
				TimerRoot.SetActive(playerUpgradable.InProgress);
				UpgradeButton.SetActive(!playerUpgradable.InProgress);

				var level = playerUpgradable.Progress;
				if (level < upgradable.Upgrades.Length) {
					// The bullet at index Progress is the level being built; it is shown while the
					// upgrade is in progress and made to blink.
					BulletImages[level].enabled = playerUpgradable.InProgress;
				}

				if (!playerUpgradable.InProgress) {
					yield return new WaitForEndOfFrame();
				} else {
					if (!DOTween.IsTweening(BulletImages[level])) {
						BulletImages[level].DOFade(0, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
					}
					var nextUpgrade = upgradable.Upgrades[level];
					// UpgradeDuration times 60 gives seconds; e.g. 5 gives 300 s, and 70 s after
					// the UTC start time 230 s remain, shown as 3:50. The cast throws if the
					// upgrade is not a LazyUpgrade.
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

		/// <summary>
		/// Must be followed by OnHide, which removes this listener and stops this coroutine.
		/// </summary>
		public void OnShow() {
			Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
			_timerViewCoroutine = StartCoroutine(UpdateTimerView());
		}

		public void OnHide() {
			Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
			StopCoroutine(_timerViewCoroutine);
			_timerViewCoroutine = null;
		}
	}
}
