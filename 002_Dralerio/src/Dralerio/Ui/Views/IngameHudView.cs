/*
 * Drives the in-game HUD from the shared gameplay and data pools, showing remaining customers,
 * gold earned against three star thresholds, player XP and level, and a clock-style level timer.
 * OnShow resets the stars, bars, gold text and timer warning, and builds the per-star flag map
 * that SetStarEnabled reads, so it must run before LateUpdate reaches a level. LateUpdate redraws
 * gold and XP only when they differ from the cached copies, animating the bars with DOTween. The
 * customer count and the timer handle refresh every frame.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DoozyUI;
using Entitas;
using Dralerio.Component;
using Dralerio.Component.GameData;
using Dralerio.Utilities;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio.Ui.Views {
	public class IngameHudView : MonoBehaviour {
		public RTLTextMeshPro CustomersText;
		public RTLTextMeshPro GoldText;
		public Image[] GoldStarImages;
		public Image[] GoldStarBarImages;
		public RTLTextMeshPro XpText;
		public Image XpBarImage;
		public RTLTextMeshPro LevelText;
		public Image TimerBackRedImage;
		public Transform TimerHandleTransform;
		public Button PauseButton;

		/// <summary>
		/// Start at -1 so the first LateUpdate with a level always draws gold, level and XP.
		/// </summary>
		private int _cachedPrevGold = -1;
		private int _cachedPrevLevel = -1;
		private int _cachedPrevXp = -1;
		private readonly Color _transparent = new Color(1, 1, 1, 0);

		private const float GoldBarFillDuration = 0.5f;

		/// <summary>
		/// Per star, true while its reveal sequence is running; OnShow rebuilds it with every entry
		/// false.
		/// </summary>
		private Dictionary<Image, bool> _starTweenDictionary;

		public void OnShow() {
			for (var i = 0; i < 3; i++) {
				GoldStarImages[i].enabled = false;
				GoldStarBarImages[i].fillAmount = 0;
			}
			GoldText.text = "0";

			_starTweenDictionary = GoldStarImages.ToDictionary(image => image, image => false);

			// Kills the looping warning fade from an earlier level, since that fade has no end of
			// its own.
			TimerBackRedImage.DOKill();
			TimerBackRedImage.color = _transparent;
		}

		private void LateUpdate() {
			var gameplay = Pools.sharedInstance.gameplay;
			var data = Pools.sharedInstance.data;
			PauseButton.interactable = !gameplay.hasLevelResult && gameplay.hasLevel && !Tutorial.TutorialManager.Instance.IsTutorialRunning();
			if (!gameplay.hasLevel || string.IsNullOrEmpty(data.levelSetting.StageId)) return;
			var level = gameplay.level;
			var player = data.player;
			var playerStage = StatHelper.GetPlayerStageData();
			var extraClientsIncrease = playerStage.AggregateInteriorStat.ExtraClientsIncrease;
			var defaultTotalClients = level.Data.Orders.Count(order => order.Type == OrderType.Customer);
			var totalClients = defaultTotalClients + extraClientsIncrease;
			var viewCount = gameplay.GetGroup(Matcher.AllOf(GameplayMatcher.Order, GameplayMatcher.View)).count;
			// Customers still to come are the total minus those lost, served and currently on
			// screen as orders with a view; e.g. 10 customer orders plus 2 extra, with 1 lost, 4
			// served and 2 shown, gives 5.
			var leftClients = totalClients - (level.CustomersLost + level.CustomersServed + viewCount);
			CustomersText.text = leftClients.ToString();
			var totalGoldGained = level.GoldGained + (int)level.TipGoldGained;
			if (_cachedPrevGold != totalGoldGained) {
				// The gold number changes after 1.1 s, the same delay the bar fills use.
				DOTween.Sequence().PrependInterval(1.1f).AppendCallback(() => { GoldText.text = totalGoldGained.ToString(); });
				for (var i = 0; i < 3; i++) {
					var achieved = totalGoldGained >= level.Data.GoldTargets[i];
					SetStarEnabled(GoldStarImages[i], achieved);

					// Each bar covers the span from the previous target to its own; with targets
					// 100, 200, 300 and 150 gold, the bars fill to 1, 0.5 and 0 after clamping.
					var previousGoldTarget = i <= 0 ? 0 : level.Data.GoldTargets[i - 1];
					var progress = (float)(totalGoldGained - previousGoldTarget) / (level.Data.GoldTargets[i] - previousGoldTarget);
					GoldStarBarImages[i].DOFillAmount(Mathf.Clamp01(progress), GoldBarFillDuration).SetDelay(1.1f).SetEase(Ease.InOutElastic);
				}
				_cachedPrevGold = totalGoldGained;
			}
			if (_cachedPrevLevel != player.Level || _cachedPrevXp != player.Xp) {
				var playerLevel = data.game.PlayerLevels;
				// At or past the last entry of the level table there is no next level, so a fixed
				// label and a full bar are shown.
				if (player.Level >= playerLevel.Count - 1) {
					XpText.text = "حداکثر";
					XpBarImage.fillAmount = 1;
				} else {
					var nextLevel = playerLevel[player.Level + 1];
					XpText.text = string.Format("{0}/{1}", player.Xp, nextLevel.Xp);
					XpBarImage.DOFillAmount(player.Xp / (float)nextLevel.Xp, GoldBarFillDuration).SetEase(Ease.InOutElastic);
				}
				// Level is shown one-based.
				LevelText.text = (player.Level + 1).ToString();
				_cachedPrevLevel = player.Level;
				_cachedPrevXp = player.Xp;
			}
			var timeElapsed = level.TimeElapsed;
			var allowedTime = level.Data.Time + level.ExtraTime;
			// One full turn spans the allowed time including extra time; the negative z turns the
			// handle clockwise.
			var angle = Mathf.FloorToInt(360 * timeElapsed / allowedTime);
			TimerHandleTransform.localEulerAngles = new Vector3(0, 0, -angle);
			// Past 75% of the time, the red back starts an endless yoyo fade, and the IsTweening
			// check keeps it from restarting every frame.
			if (timeElapsed / allowedTime > 0.75f && !DOTween.IsTweening(TimerBackRedImage)) {
				TimerBackRedImage.color = _transparent;
				TimerBackRedImage.DOFade(1, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
			}
		}

		/// <summary>
		/// Starts a reveal only when the star is hidden, should be shown, and has no reveal already
		/// running. The sequence raises the flag when it starts and clears it when it ends, because
		/// the image stays disabled for the first 1.35 s. Hiding happens at once, and a star
		/// already shown is left alone.
		/// </summary>
		private void SetStarEnabled(Image image, bool enabled) {
			if (image.enabled == false && enabled != false && !_starTweenDictionary[image]) {
				DOTween.Sequence().AppendCallback(() => {
					_starTweenDictionary[image] = true;
				}).Append(image.transform.DOPunchScale(Vector3.one, 1, 1, 1).SetDelay(1.35f))
				.InsertCallback(1.35f, () => {
					image.enabled = true;
				}).AppendCallback(() => {
				_starTweenDictionary[image] = false;
			});
			} else if (!enabled) image.enabled = false;
		}
	}
}
