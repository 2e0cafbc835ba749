/*
 * Backs the kitchen upgrade list. It splits the stage's kitchen upgrade order into unlocked and
 * locked entries and presents both to an EnhancedScroller as one index range, unlocked first. A
 * selected index is shared with the detail view, and -1 means no selection throughout. OnShow
 * recomputes level progress and unlocks, rebuilds the lists and reloads the scroller. It also
 * subscribes to cell visibility, tutorial and player events, which OnHide removes again. The
 * upgrade and refill buttons charge currency through a UseCurrency entity and change player data
 * only in the success callback.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using EnhancedUI.EnhancedScroller;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.GameData;
using Dralerio.System.Wave;
using Dralerio.Tutorial;
using Dralerio.Ui;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Upgrade = Dralerio.Component.GameData.Upgrade;

namespace Dralerio.Ui.Controllers
{
	public class KitchenUpgradeListController : MonoBehaviour, IEnhancedScrollerDelegate
	{
		public EnhancedScroller MyScroller;
		public UpgradableListItemView Prefab;
		public UpgradableListItemView LockedPrefab;
		public ToggleGroup ToggleGroup;
		public UpgradableDetailView ItemDetailView;
		
		public ParticleSystem UpgradeParticle;
		public ParticleSystem RefillParticle;
		
		[Header("Sound")]
		[SoundGroup]
		public string UpgradeSound;

		/// <summary>
		/// -1 for no selection, otherwise an index into the combined unlocked-then-locked range.
		/// </summary>
		int _selectedIndex;

		public int SelectedIndex
		{
			get { return _selectedIndex; }
		}

		/// <summary>
		/// Unlocked entries take indices 0 to Count - 1, and locked entries follow them.
		/// </summary>
		List<KitchenUpgrade> _unlockedKitchenUpgrades;
		List<KitchenUpgrade> _lockedKitchenUpgrades;
		
		void CacheKitchenUpgrades()
		{
			_unlockedKitchenUpgrades = new List<KitchenUpgrade>();
			_lockedKitchenUpgrades = new List<KitchenUpgrade>();
			var stageData = StatHelper.GetStage();
			var playerStageData = StatHelper.GetPlayerStageData();
			for(var i = 0; i < stageData.KitchenUpgradeOrders.Count; i++)
			{
				var item = stageData.KitchenUpgradeOrders[i];

				Upgradable upgradableStageData;
				if(item.Type == KitchenUpgradeType.Equipment)
				{
					upgradableStageData = stageData.EquipmentUpgradables[item.Id];
				}
				else if(item.Type == KitchenUpgradeType.Food)
				{
					upgradableStageData = stageData.FoodUpgradables[item.Id];
				}
				else
				{
					// Entries that are neither equipment nor food are dropped and never listed.
					continue;
				}

				// check stage level condition
				if(upgradableStageData.MinStageLevel > playerStageData.LevelsProgress + 2)
				{
					// Items unlock up to two levels ahead of progress: with LevelsProgress 3,
					// MinStageLevel 5 is unlocked and 6 is locked.
					_lockedKitchenUpgrades.Add(item);
				}
				else
				{
					_unlockedKitchenUpgrades.Add(item);
				}
			}
		}



		/// <summary>
		/// Registered as a player listener, so every player change redraws the visible cells and
		/// the detail view for the current selection.
		/// </summary>
		void OnPlayerChanged(Dralerio.Component.PlayerData.Player player)
		{
			MyScroller.RefreshActiveCellViews();
			ItemDetailView.SetData(_selectedIndex);
		}

		public void OnShow()
		{

			MyScroller.cellViewVisibilityChanged += CellViewVisibilityChanged;

			// process unlock
			var playerStageData = StatHelper.GetPlayerStageData();
			// Progress is recomputed and unlocks applied before CacheKitchenUpgrades, so the
			// locked/unlocked split uses the updated LevelsProgress.
			StageController.Instance.ComputeLevelsProgress(playerStageData);
			StageController.Instance.UnlockLevelBasedItems(playerStageData);
			DataSerialization.SavePlayerData(Pools.sharedInstance.data.player);
			
			CacheKitchenUpgrades();

			_selectedIndex = -1;
			ItemDetailView.SetData(_selectedIndex);
			
			// The delegate must be set before ReloadData so the scroller asks this controller for
			// its counts and cells.
			MyScroller.Delegate = this;
			MyScroller.ReloadData();

			TutorialManager.Instance.Event.AddListener(OnTutorialProgress);
			
			MyScroller.JumpToDataIndex(0);

			// Index 0 is selected after the detail view was cleared; RegisterPlayerListener below
			// calls OnPlayerChanged at once, which shows it. Otherwise the panel stays empty until
			// the user selects an item or the tutorial sets it.
			if (!Kernel.Instance.applyNewTutorial || StatHelper.GetTutorialProgress("achievement"))
				_selectedIndex = 0;

			Kernel.Instance.RegisterPlayerListener(OnPlayerChanged);
		}

		public void OnHide()
		{
			Kernel.Instance.RemovePlayerListener(OnPlayerChanged);
			
			MyScroller.cellViewVisibilityChanged -= CellViewVisibilityChanged;
			TutorialManager.Instance.Event.RemoveListener(OnTutorialProgress);
		}


		/// <summary>
		/// Cells are recycled, so each cell is reinitialised with this controller and the toggle
		/// group whenever it becomes active.
		/// </summary>
		void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
		{
			if(cellView.active)
			{
				((UpgradableListItemView) cellView).Init(this, ToggleGroup);
			}
		}

		/// <summary>
		/// Maps the combined index onto one list: with 3 unlocked entries, index 4 returns locked
		/// entry 1. Indices past both lists throw.
		/// </summary>
		KitchenUpgrade GetKitchenUpgrade(int index)
		{
			if(index == -1)
				return null;
			
			var unlockCount = _unlockedKitchenUpgrades.Count;
			return index < unlockCount
				? _unlockedKitchenUpgrades[index]
				: _lockedKitchenUpgrades[index - unlockCount];
		}

		/// <summary>
		/// With unlockAllLevels every item counts as unlocked, matching the prefab choice in
		/// GetCellView, although entries stay in the locked list.
		/// </summary>
		public bool IsLocked(int index)
		{
			return index >= _unlockedKitchenUpgrades.Count && !Kernel.Instance.unlockAllLevels;
		}

		/// <summary>
		/// Returns false when the player has no record for the item yet.
		/// </summary>
		public bool GetUpgradableSeen(int index)
		{
			if(index == -1)
				return false;
			
			var upgradable = GetKitchenUpgrade(index);
			var playerStageData = StatHelper.GetPlayerStageData();

			if(upgradable.Type == KitchenUpgradeType.Food)
			{
				Dralerio.Component.PlayerData.Upgradable playerUpgradable;
				playerStageData.FoodUpgradables.TryGetValue(upgradable.Id, out playerUpgradable);
				return playerUpgradable != null && playerUpgradable.Seen;
			}

			if(upgradable.Type == KitchenUpgradeType.Equipment)
			{
				Dralerio.Component.PlayerData.Upgradable playerUpgradable;
				playerStageData.EquipmentUpgradables.TryGetValue(upgradable.Id, out playerUpgradable);
				return playerUpgradable != null && playerUpgradable.Seen;
			}

			return false;
		}

		/// <summary>
		/// Marks an item seen only after at least one upgrade (Progress &gt; 0). It triggers the
		/// component replacement and saves only when a flag actually changed.
		/// </summary>
		public void SetUpgradableSeen(int index)
		{
			if(index == -1)
				return;

			var upgradable = GetKitchenUpgrade(index);
			var playerStageData = StatHelper.GetPlayerStageData();

			var dirty = false;
			
			if(upgradable.Type == KitchenUpgradeType.Food)
			{
				Dralerio.Component.PlayerData.Upgradable playerUpgradable;
				playerStageData.FoodUpgradables.TryGetValue(upgradable.Id, out playerUpgradable);
				if(playerUpgradable != null && playerUpgradable.Progress > 0 && !playerUpgradable.Seen)
				{
					playerUpgradable.Seen = true;
					dirty = true;
				}
			}

			if(upgradable.Type == KitchenUpgradeType.Equipment)
			{
				Dralerio.Component.PlayerData.Upgradable playerUpgradable;
				playerStageData.EquipmentUpgradables.TryGetValue(upgradable.Id, out playerUpgradable);
				if(playerUpgradable != null && playerUpgradable.Progress > 0 && !playerUpgradable.Seen)
				{
					playerUpgradable.Seen = true;
					dirty = true;
				}
			}

			if(dirty)
			{
				var playerEntity = Pools.sharedInstance.data.playerEntity;
				playerEntity.TriggerComponentReplacement(DataComponentIds.Player);

				var playerData = playerEntity.player;
				DataSerialization.SavePlayerData(playerData);
			}
		}

		/// <summary>
		/// Returns -1 for no selection and for entries of any other type.
		/// </summary>
		public int GetUpgradableLevel(int index)
		{
			if(index == -1)
				return -1;
			
			var upgradable = GetKitchenUpgrade(index);
			if(upgradable.Type == KitchenUpgradeType.Food)
			{
				return StatHelper.GetFoodLevel(upgradable.Id);
			}
			if(upgradable.Type == KitchenUpgradeType.Equipment)
			{
				return StatHelper.GetEquipmentLevel(upgradable.Id);
			}
			return -1;
		}		
		
		/// <summary>
		/// Has no -1 guard and saves immediately after the level is written.
		/// </summary>
		void SetUpgradableLevel(int index, int level)
		{
			var upgradable = GetKitchenUpgrade(index);
			if(upgradable.Type == KitchenUpgradeType.Food)
			{
				StatHelper.SetFoodLevel(upgradable.Id, level);
			}
			else if (upgradable.Type == KitchenUpgradeType.Equipment)
			{
				StatHelper.SetEquipmentLevel(upgradable.Id, level);
			}
			
			DataSerialization.SavePlayerData(Pools.sharedInstance.data.player);
		}

		public Upgradable GetUpgradableData(int index)
		{
			if(index == -1)
				return null;

			var stageData = StatHelper.GetStage();

			var upgradable = GetKitchenUpgrade(index);
			if(upgradable.Type == KitchenUpgradeType.Food)
			{
				return stageData.FoodUpgradables[upgradable.Id];
			}
			if(upgradable.Type == KitchenUpgradeType.Equipment)
			{
				return stageData.EquipmentUpgradables[upgradable.Id];
			}

			return null;
		}

		#region IEnhancedScrollerDelegate implementation

		/// <summary>
		/// Locked entries are counted too, so they appear after the unlocked ones.
		/// </summary>
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return _unlockedKitchenUpgrades.Count + _lockedKitchenUpgrades.Count;
		}

		/// <summary>
		/// Every row has the same fixed height.
		/// </summary>
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return 108.2f;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var cellViewPrefab = dataIndex < _unlockedKitchenUpgrades.Count || Kernel.Instance.unlockAllLevels
				? Prefab
				: LockedPrefab;
			return scroller.GetCellView(cellViewPrefab);
		}

		#endregion


		/// <summary>
		/// The guards ignore re-selecting the current item and deselecting an item that isn't
		/// selected. Either toggle order ends on the new item. From selection 2 to 5: (5, true)
		/// sets 5, then (2, false) is ignored. Or (2, false) sets -1, then (5, true) sets 5.
		/// </summary>
		public void OnItemSelectionChanged(int index, bool selected)
		{
			if(selected && index == _selectedIndex)
				return;
			if(!selected && index != _selectedIndex)
				return;

			_selectedIndex = selected ? index : index != _selectedIndex ? _selectedIndex : -1;
		
			if(selected && index != -1)
			{
				SetUpgradableSeen(index);
			}

			ItemDetailView.SetData(_selectedIndex);
		}

		public void OnLevelSliderChanged(int level)
		{
			
		}

		/// <summary>
		/// The current level indexes the next upgrade in Upgrades, so nothing happens at max level.
		/// </summary>
		public void OnUpgradeButton()
		{
			Upgradable upgradable = GetUpgradableData(_selectedIndex);
			int currentLevel = GetUpgradableLevel(_selectedIndex);
			int selectedIndex = _selectedIndex;

			if(currentLevel >= upgradable.Upgrades.Length)
				return;

			var nextUpgrade = upgradable.Upgrades[currentLevel];
			var gemCost = nextUpgrade.Key.Gem;
			var goldCost = nextUpgrade.Key.Gold;

			var pool = Pools.sharedInstance.data;
			
			var e = pool.CreateEntity();
			e.AddUseCurrency(false,
				(success, currencies) =>
				{
					if(success)
					{
						var xpAmount = nextUpgrade.Key.Xp;
						// XP is granted through a separate AddCurrency entity tagged with the item
						// id.
						pool.CreateEntity().AddAddCurrency(CurrencyType.Xp, xpAmount, CurrencySource.UpgradeReward, upgradable.Id);

						GameAnalytics.NewDesignEvent(string.Format("Upgrade:Kitchen:{0}:Success", upgradable.Id),
							currentLevel + 1);
						
						// Level is written to the item selected when the upgrade was bought, even if
						// the selection changed before the payment completed.
						SetUpgradableLevel(selectedIndex, currentLevel + 1);
						DataSerialization.SavePlayerData(pool.player);
						
						MasterAudio.PlaySoundAndForget(UpgradeSound);
						UpgradeParticle.Play();
					}
					else
					{
						GameAnalytics.NewDesignEvent(string.Format("Upgrade:Kitchen:{0}:Failure", upgradable.Id));
					}
				},
				new List<KeyValuePair<CurrencyType, int>>
				{
					new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, gemCost),
					new KeyValuePair<CurrencyType, int>(CurrencyType.Gold, goldCost),
				},
				CurrencyUsage.KitchenUpgrade,
				upgradable.Id);
		}

		/// <summary>
		/// Refill price is the missing units times RefillGem for the current level: 6 missing units
		/// at RefillGem 3 cost 18 gems.
		/// </summary>
		public void OnRefillButton()
		{
			Upgradable upgradable = GetUpgradableData(_selectedIndex);
			int level = GetUpgradableLevel(_selectedIndex);

			var consumableCount = StatHelper.GetConsumableCount(upgradable.Id);

			// Level counts completed upgrades, so the current stat is Upgrades[level - 1]; this
			// needs level 1 or higher.
			var currentUpgrade = upgradable.Upgrades[level - 1];
			var gemCost = (RefillableFoodStat.MaxCount - consumableCount) * ((RefillableFoodStat) currentUpgrade.Value).RefillGem;
			
			var pool = Pools.sharedInstance.data;
			
			var e = pool.CreateEntity();
			e.AddUseCurrency(false,
				(success, currencies) =>
				{
					if(success)
					{
						GameAnalytics.NewDesignEvent(string.Format("Refill:{0}:Success", upgradable.Id));
						
						// Fills the consumable back up to RefillableFoodStat.MaxCount.
						StatHelper.SetConsumableCount(upgradable.Id, RefillableFoodStat.MaxCount);
						DataSerialization.SavePlayerData(Pools.sharedInstance.data.player);
						DataSerialization.SavePlayerData(pool.player);
						
						MasterAudio.PlaySoundAndForget(UpgradeSound);
						RefillParticle.Play();
					}
					else
					{
						GameAnalytics.NewDesignEvent(string.Format("Refill:{0}:Failure", upgradable.Id));
					}
				},
				new List<KeyValuePair<CurrencyType, int>>
				{
					new KeyValuePair<CurrencyType, int>(CurrencyType.Gem, gemCost),
				},
				CurrencyUsage.ConsumableRefill,
				upgradable.Id);
		}


		/// <summary>
		/// Acts only in the flow where applyNewTutorial is off, and only for the "achievement"
		/// tutorials. Step 6 selects the first item and step 7 the second. The scroller jumps to
		/// the top and reloads so its cells match the forced selection.
		/// </summary>
		void OnTutorialProgress(TutorialEventData eventData)
		{
			if(eventData.TutorialId != "achievement" && eventData.TutorialId != "achievement_1")
				return;
			
			var playerData = Pools.sharedInstance.data.player;

			var v2 = Kernel.Instance.applyNewTutorial;

			if(eventData.StepIndex == 6 && !v2)
			{
				MyScroller.JumpToDataIndex(0);
				_selectedIndex = 0;
				ItemDetailView.SetData(_selectedIndex);
				MyScroller.ReloadData();
			}
			else if(eventData.StepIndex == 7 && !v2)
			{
				MyScroller.JumpToDataIndex(0);
				_selectedIndex = 1;
				ItemDetailView.SetData(_selectedIndex);
				MyScroller.ReloadData();
			}
		}
	}
}
