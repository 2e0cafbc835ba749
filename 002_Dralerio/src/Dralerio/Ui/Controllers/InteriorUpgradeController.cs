/*
 * Runs the interior upgrade screen for the current stage. OnShow instantiates the stage's interior
 * prefab and passes show and hide on to each InteriorUpgrade child. Upgrades are priced from the
 * stage table at the player's current interior level and paid through a UseCurrency entity. Its
 * callback grants XP, starts the timed upgrade, saves and schedules a finish notification.
 * FastUpgrade charges gems for the remaining time and, once paid, resets the start time and
 * cancels that notification. OnHide relies on the children cached by OnShow, so OnShow must run
 * first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.Ui;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Upgrade = Dralerio.Component.GameData.Upgrade;

namespace Dralerio.Ui.Controllers
{
	public class InteriorUpgradeController : MonoBehaviour
	{

		public ScrollRect ScrollRect;
		
		GameObject _currentInterior;
		InteriorUpgrade[] _cachedCurrentInteriorUpgrades;
		
		/// <summary>
		/// Assigned in Awake, so the most recently awakened instance is the one returned.
		/// </summary>
		public static InteriorUpgradeController Instance
		{
			get;
			private set;
		}

		void Awake()
		{
			Instance = this;
		}


		/// <summary>
		/// Only checks the next upgrade's price against current gold and gem; nothing is spent. It
		/// returns false once the level equals the number of upgrades, because no next entry
		/// exists.
		/// </summary>
		public bool CanBeUpgraded(string id)
		{
			var interiorLevel = StatHelper.GetInteriorLevel(id);

			var stageData = StatHelper.GetStage();
			var upgradableData = stageData.InteriorUpgradables[id];

			if(interiorLevel >= upgradableData.Upgrades.Length)
				return false;

			var upgrade = upgradableData.Upgrades[interiorLevel];
			var gemCost = upgrade.Key.Gem;
			var goldCost = upgrade.Key.Gold;

			var playerData = Pools.sharedInstance.data.player;
			if(playerData.Gold < goldCost || playerData.Gem < gemCost)
				return false;
			
			return true;
		}

		public bool Upgrade(string id)
		{
			var level = StatHelper.GetInteriorLevel(id);
			
			var stageData = StatHelper.GetStage();
			var upgradable = stageData.InteriorUpgradables[id];
			// Upgrades[level] is the next upgrade, so at max level this returns before any payment
			// entity is created.
			if(level >= upgradable.Upgrades.Length)
				return false;

			var nextUpgrade = upgradable.Upgrades[level];
			var gemCost = nextUpgrade.Key.Gem;
			var goldCost = nextUpgrade.Key.Gold;

			var pool = Pools.sharedInstance.data;


			var e = pool.CreateEntity();
			// Every change after payment happens inside this callback, so a failed charge leaves
			// level, XP and notifications untouched.
			e.AddUseCurrency(false,
				(success, currencies) =>
					{
						if(success)
						{
							// Reports the one-based level being started, i.e. level + 1.
							GameAnalytics.NewDesignEvent(string.Format("Upgrade:Interior:{0}:Start", upgradable.Id), level + 1);
							
							var xpAmount = nextUpgrade.Key.Xp;
							pool.CreateEntity().AddAddCurrency(CurrencyType.Xp, xpAmount, CurrencySource.UpgradeReward, id);

							StatHelper.StartInteriorLazyUpgrade(id);
							DataSerialization.SavePlayerData(pool.player);

							// UpgradeDuration is multiplied by 60 into seconds, so it is in
							// minutes: 90 gives 5400 s, a 1.5 hour notification delay. The cast
							// throws if the entry is not a LazyUpgrade.
							var t = TimeSpan.FromSeconds(((LazyUpgrade) nextUpgrade.Key).UpgradeDuration * 60);
							NotificationUtility.ScheduleUpgradeFinish(
								upgradable.Name,
								t);
						}
						else
						{
							GameAnalytics.NewDesignEvent(string.Format("Upgrade:Interior:{0}:Failure", upgradable.Id), level + 1);
						}
					},
				new List<KeyValuePair<CurrencyType, int>>
					{
						new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, gemCost),
						new KeyValuePair<CurrencyType, int>(CurrencyType.Gold, goldCost)
					},
				CurrencyUsage.InteriorUpgrade,
				id);

			// The finish notification is scheduled once the payment succeeds; true means the
			// payment was requested.
			return true;
		}

		/// <summary>
		/// Charges one gem per started three minutes of remaining time, rounded up. Example: a
		/// 30-minute upgrade started 10 minutes ago leaves 20 minutes, and 20 / 3 = 6.67 gives 7
		/// gems. Once the duration has passed, the result is zero or negative. Progress indexes the
		/// upgrade currently running.
		/// </summary>
		public int GetFastUpgradeCost(string id)
		{
			var stageData = StatHelper.GetStage();
			var playerStageData = StatHelper.GetPlayerStageData();
			var playerUpgradable = playerStageData.InteriorUpgradables[id];
			var upgradable = stageData.InteriorUpgradables[playerUpgradable.Id];
			var nextUpgrade = upgradable.Upgrades[playerUpgradable.Progress];

			var secondsCount = ((LazyUpgrade) nextUpgrade.Key).UpgradeDuration * 60;

			var startTime = DateTime.FromBinary(playerUpgradable.StartedTime);
			// Elapsed time is measured against UtcNow, not local time.
			var elapsedTimeSpan = DateTime.UtcNow - startTime;

			var remainTimeSpan = TimeSpan.FromSeconds(secondsCount) - elapsedTimeSpan;
			return Mathf.CeilToInt((float) (remainTimeSpan.TotalMinutes / 3));
		}

		public void FastUpgrade(string id)
		{
			var stageData = StatHelper.GetStage();
			var playerStageData = StatHelper.GetPlayerStageData();
			var playerUpgradable = playerStageData.InteriorUpgradables[id];
			var upgradable = stageData.InteriorUpgradables[playerUpgradable.Id];

			var gemCost = GetFastUpgradeCost(id);

			var pool = Pools.sharedInstance.data;
			
			var e = pool.CreateEntity();
			e.AddUseCurrency(false,
				(success, currencies) =>
					{
						if(!success)
							return;
							
						//stop upgrading progress
						playerUpgradable.StartedTime = DateTime.MinValue.ToBinary();

						DataSerialization.SavePlayerData(pool.player);

						// Cancels by upgrade name, the same name Upgrade used when scheduling the
						// finish notification.
						NotificationUtility.SafeCancelNotification(upgradable.Name);
					},
				new List<KeyValuePair<CurrencyType, int>>
					{
						new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, gemCost)
					},
				CurrencyUsage.InteriorFastUpgrade,
				id);
		}

		public void OnShow()
		{
			var stageId = Pools.sharedInstance.data.levelSetting.StageId;
			
			var content = ScrollRect.content;
			// Only these four stage ids choose a prefab; any other id leaves _currentInterior
			// unassigned.
			if(stageId == Constants.Stage.Dralerioi)
			{
				_currentInterior = Instantiate(PrefabRepository.Instance.DralerioiInterior, content, false);
			}
			else if(stageId == Constants.Stage.Kababi)
			{
				_currentInterior = Instantiate(PrefabRepository.Instance.KababiInterior, content, false);
			}
			else if(stageId == Constants.Stage.Pastry)
			{
				_currentInterior = Instantiate(PrefabRepository.Instance.PastryInterior, content, false);
			}
			else if(stageId == Constants.Stage.Pizza)
			{
				_currentInterior = Instantiate(PrefabRepository.Instance.PizzaInterior, content, false);
			}

			// Caching the children lets OnHide call OnHide on exactly these items before the
			// instance is destroyed.
			_cachedCurrentInteriorUpgrades = _currentInterior.GetComponentsInChildren<InteriorUpgrade>();
			foreach(var item in _cachedCurrentInteriorUpgrades)
			{
				item.OnShow();
			}
			
			// Tweens the scroll view to its horizontal centre over 0.3 seconds.
			ScrollRect.DOHorizontalNormalizedPos(0.5f, 0.3f).SetEase(Ease.InOutCubic);
		}
		
		public void OnHide()
		{
			foreach(var item in _cachedCurrentInteriorUpgrades)
			{
				item.OnHide();
			}

			// Destroyed on every hide, so each OnShow builds a fresh interior.
			Destroy(_currentInterior);
			_currentInterior = null;
		}
	}
}
