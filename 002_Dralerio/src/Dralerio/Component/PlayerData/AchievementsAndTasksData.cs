/*
 * Player save records for achievements, tasks, stages, statistics, rewards and purchases, each an
 * IJsonable with a matching ToJson/FromJson pair keyed by field-name strings. ToJson builds a
 * JSONObject by running a lambda that adds one field per member, and FromJson reads the same keys
 * back into the existing instance. Records nest: a Stage carries Upgradables, Tasks and a
 * TaskStats, and ShoppingInfo carries Bills. Collections go through ToJson/FromJson extension
 * methods on dictionaries and lists. Keys guarded by HasField fall back to defaults when absent,
 * and unguarded keys must be present in the input.
 */
using System.Collections.Generic;
using Dralerio.Component.GameData;
using Dralerio.Utilities;
using UnityEngine;

namespace Dralerio.Component.PlayerData
{

	/// <summary>
	/// Per-achievement state in which Unlocked, Progress and Claimed are separate values; nothing
	/// in this class ties them together.
	/// </summary>
	public class Achievement : IJsonable {
		public string Id = string.Empty;
		public bool Unlocked;
		public int Progress;
		public bool Claimed;
		/// <summary>
		/// Writes all four fields under keys that FromJson reads back verbatim, so renaming a key
		/// on one side only breaks loading of that value.
		/// </summary>
		public JSONObject ToJson ()
		{
			return new JSONObject (json =>
				{
					json.AddField ("Id", Id);
					json.AddField ("Unlocked", Unlocked);
					json.AddField ("Progress", Progress);
					json.AddField ("Claimed", Claimed);
				});
		}
		/// <summary>
		/// All four keys are read without HasField, so each must exist in the input. Progress comes
		/// back as a long and is cast to int: a stored 7 gives 7, while a value past int range
		/// would wrap under the unchecked cast.
		/// </summary>
		public void FromJson (JSONObject json)
		{
			Id = json["Id"].str;
			Unlocked = json ["Unlocked"].b;
			Progress = (int)json ["Progress"].i;
			Claimed = json ["Claimed"].b;
		}
	}
	
	/// <summary>
	/// Same fields and JSON layout as Achievement, but a separate type stored per Stage in
	/// Stage.Tasks.
	/// </summary>
	public class Task : IJsonable
	{
		public string Id = string.Empty;
		public bool Unlocked;
		public int Progress;
		public bool Claimed;

		public JSONObject ToJson()
		{
			return new JSONObject(json =>
			{
				json.AddField("Id", Id);
				json.AddField("Unlocked", Unlocked);
				json.AddField("Progress", Progress);
				json.AddField("Claimed", Claimed);
			});
		}

		public void FromJson(JSONObject json)
		{
			Id = json["Id"].str;
			Unlocked = json["Unlocked"].b;
			Progress = (int) json["Progress"].i;
			Claimed = json["Claimed"].b;
		}
	}

	/// <summary>
	/// Upgrade state for one entry of a Stage's interior, equipment or food dictionaries.
	/// InProgress and StartedTime are stored separately, and nothing here keeps them in step.
	/// </summary>
	public class Upgradable : IJsonable
	{
		public string Id = string.Empty;
		public bool Seen;
		public int Progress;
		public long StartedTime;
		public bool InProgress;

		public JSONObject ToJson()
		{
			return new JSONObject(json =>
			{
				json.AddField("Id", Id);
				json.AddField("Seen", Seen);
				json.AddField("Progress", Progress);
				json.AddField("StartedTime", StartedTime);
				json.AddField("InProgress", InProgress);
			});
		}

		public void FromJson(JSONObject json)
		{
			Id = json["Id"].str;
			Seen = json["Seen"].b;
			Progress = (int) json["Progress"].i;
			// No cast here: StartedTime is a long like the .i value, so large timestamps keep
			// their full width, unlike Progress, which is narrowed to int.
			StartedTime = json["StartedTime"].i;
			InProgress = json["InProgress"].b;
		}
	}

	/// <summary>
	/// Per-stage save record. Its collections are created at construction and filled in place by
	/// FromJson, so a Stage can be loaded right after new. LevelsProgress and AggregateInteriorStat
	/// are neither written nor read, so they keep their in-memory values, and a fresh Stage has
	/// LevelsProgress -1.
	/// </summary>
	public class Stage : IJsonable
	{
		public string Id = string.Empty;
		public bool Unlocked;
		public int openedAtLvl;
		public Dictionary<string, int> Consumables = new Dictionary<string, int> ();
		/// <summary>
		/// A SortedList, so entries stay ordered by the default string comparer, which orders keys
		/// as text: "10" sorts before "2".
		/// </summary>
		public SortedList<string, int> LevelStars = new SortedList<string, int> ();
		public Dictionary<string, Upgradable> InteriorUpgradables = new Dictionary<string, Upgradable> ();
		public Dictionary<string, Upgradable> EquipmentUpgradables = new Dictionary<string, Upgradable> ();
		public Dictionary<string, Upgradable> FoodUpgradables = new Dictionary<string, Upgradable> ();
		public InteriorStat AggregateInteriorStat;
		/// <summary>
		/// Each Stage owns its own TaskStats, separate from the player-wide AchievementStats.
		/// </summary>
		public TaskStats TaskStats = new TaskStats ();

		public Dictionary<string, Task> Tasks = new Dictionary<string, Task>();

		public int LevelsProgress = -1;

		/// <summary>
		/// Tasks uses the generic ToJson&lt;Task&gt;() overload, while Consumables and LevelStars
		/// use the non-generic ones. Field order in the object does not matter, because FromJson
		/// looks each key up by name.
		/// </summary>
		public JSONObject ToJson ()
		{
			return new JSONObject (json =>
				{
					json.AddField ("Id", Id);
					json.AddField ("Consumables", Consumables.ToJson());
					json.AddField ("LevelStars", LevelStars.ToJson());
					json.AddField ("Unlocked", Unlocked);
					json.AddField ("InteriorUpgradables", InteriorUpgradables.ToJson ());
					json.AddField ("EquipmentUpgradables", EquipmentUpgradables.ToJson ());
					json.AddField ("FoodUpgradables", FoodUpgradables.ToJson ());
					json.AddField ("TaskStats", TaskStats.ToJson());
					json.AddField ("Tasks", Tasks.ToJson<Task>());
					json.AddField ("openedAtLvl", openedAtLvl);
				});
		}
		/// <summary>
		/// Every key but openedAtLvl is required. Collections are loaded into the existing
		/// instances rather than replaced.
		/// </summary>
		public void FromJson (JSONObject json)
		{
			Id = json["Id"].str;
			Consumables.FromJson (json["Consumables"]);
			LevelStars.FromJson (json["LevelStars"]);
			Unlocked = json ["Unlocked"].b;
			InteriorUpgradables.FromJson<Upgradable> (json ["InteriorUpgradables"]);
			EquipmentUpgradables.FromJson<Upgradable> (json ["EquipmentUpgradables"]);
			FoodUpgradables.FromJson<Upgradable> (json ["FoodUpgradables"]);
			TaskStats.FromJson (json ["TaskStats"]);
			Tasks.FromJson<Task> (json["Tasks"]);
			// A record without openedAtLvl loads it as 0.
			openedAtLvl = json.HasField ("openedAtLvl") ? (int)json ["openedAtLvl"].i : 0;
		}
	}

	/// <summary>
	/// Player-wide counters, maxima and timestamps, one set for all stages, in contrast to the
	/// TaskStats each Stage holds. Int fields are narrowed from the JSON long on load, the
	/// timestamps stay long, and the two float fields are read with .f.
	/// </summary>
	public class AchievementStats : IJsonable {
		public int TotalServedCustomers;
		public Dictionary<string, int> ServedCustomersPerType = new Dictionary<string, int>();
		public int TotalLostCustomers;
		public List<long> CustomerServeTimestamps = new List<long>();
		public int TotalCompletedLevels;
		public int LevelsSinceLastBurntDish;
		public int LevelsSinceLastLostCustomer;
		public Dictionary<string, float> PerfectLevelsRatioPerStage = new Dictionary<string, float>();
		public int TotalPerfectLevels;
		public List<long> LevelCompletionTimestamps = new List<long>();
		public int LongestLossStreak;
		public int TotalGoldEarned;
		public int TipGoldEarned;
		public int TotalTaskGoldEarned;
		public int MaxExtraGoldEarnedInALevel;
		public int TotalGoldSpentInCasino;
		public int LongestLossStreakInCasino;
		public int MaxCasinoFirstSpinGold;
		public int TotalSoldDrinks;
		public long LastSessionTimestamp;
		public int PlayStreakDays;
		public float LongestSessionDuration;
		public int TotalFullyUpgradedResturants;
		public int TotalUnlockedResturants;
		public int MaxXpEarnedFromSingleUpgrade;
		public int TotalRepairmanCalls;
		public int TotalGemEarned;
		public int TotalSpentGems;
		public int TotalDailyRewardGemsEarned;
		public int CurrentLevel;
		public int MaxThrownAwayDishesInSingleLevel;
		public int TotalBurntDishes;
		public bool ThrownAwayZeroGoldDish;
		public bool CompletedALevelWithoutServingMeal;
		public int MaxOvercookedMealsLeftUntilLevelEnd;
		public float MaxOvercookedMealStoveStayDuration;

		public JSONObject ToJson ()
		{
			return new JSONObject (json =>
				{
					json.AddField ("TotalServedCustomers", TotalServedCustomers);
					json.AddField ("ServedCustomersPerType", ServedCustomersPerType.ToJson ());
					json.AddField ("TotalLostCustomers", TotalLostCustomers);
					json.AddField ("CustomerServeTimestamps", CustomerServeTimestamps.ToJson ());
					json.AddField ("TotalCompletedLevels", TotalCompletedLevels);
					json.AddField ("LevelsSinceLastBurntDish", LevelsSinceLastBurntDish);
					json.AddField ("LevelsSinceLastLostCustomer", LevelsSinceLastLostCustomer);
					json.AddField ("PerfectLevelsRatioPerStage", PerfectLevelsRatioPerStage.ToJson ());
					json.AddField ("TotalPerfectLevels", TotalPerfectLevels);
					json.AddField ("LevelCompletionTimestamps", LevelCompletionTimestamps.ToJson ());
					json.AddField ("LongestLossStreak", LongestLossStreak);
					json.AddField ("TotalGoldEarned", TotalGoldEarned);
					json.AddField ("TipGoldEarned", TipGoldEarned);
					json.AddField ("TotalTaskGoldEarned", TotalTaskGoldEarned);
					json.AddField ("MaxExtraGoldEarnedInALevel", MaxExtraGoldEarnedInALevel);
					json.AddField ("TotalGoldSpentInCasino", TotalGoldSpentInCasino);
					json.AddField ("LongestLossStreakInCasino", LongestLossStreakInCasino);
					json.AddField ("MaxCasinoFirstSpinGold", MaxCasinoFirstSpinGold);
					json.AddField ("TotalSoldDrinks", TotalSoldDrinks);
					json.AddField ("LastSessionTimestamp", LastSessionTimestamp);
					// The key "PlaySreakDays" differs from the field name. FromJson reads the same
					// spelling, so both lines must stay in agreement, or the unguarded read fails
					// to find its key.
					json.AddField ("PlaySreakDays", PlayStreakDays);
					json.AddField ("LongestSessionDuration", LongestSessionDuration);
					json.AddField ("TotalFullyUpgradedResturants", TotalFullyUpgradedResturants);
					json.AddField ("TotalUnlockedResturants", TotalUnlockedResturants);
					json.AddField ("MaxXpEarnedFromSingleUpgrade", MaxXpEarnedFromSingleUpgrade);
					json.AddField ("TotalRepairmanCalls", TotalRepairmanCalls);
					json.AddField ("TotalGemEarned", TotalGemEarned);
					json.AddField ("TotalSpentGems", TotalSpentGems);
					json.AddField ("TotalDailyRewardGemsEarned", TotalDailyRewardGemsEarned);
					json.AddField ("CurrentLevel", CurrentLevel);
					json.AddField ("MaxThrownAwayDishesInSingleLevel", MaxThrownAwayDishesInSingleLevel);
					json.AddField ("TotalBurntDishes", TotalBurntDishes);
					json.AddField ("ThrownAwayZeroGoldDish", ThrownAwayZeroGoldDish);
					json.AddField ("CompletedALevelWithoutServingMeal", CompletedALevelWithoutServingMeal);
					json.AddField ("MaxOvercookedMealsLeftUntilLevelEnd", MaxOvercookedMealsLeftUntilLevelEnd);
					json.AddField ("MaxOvercookedMealStoveStayDuration", MaxOvercookedMealStoveStayDuration);
				});
		}

		/// <summary>
		/// Only TotalGemEarned is guarded by HasField and defaults to 0 when missing; every other
		/// key must be present.
		/// </summary>
		public void FromJson (JSONObject json)
		{
			TotalServedCustomers = (int)json ["TotalServedCustomers"].i;
			ServedCustomersPerType.FromJson (json ["ServedCustomersPerType"]);
			TotalLostCustomers = (int)json ["TotalLostCustomers"].i;
			CustomerServeTimestamps.FromJson (json ["CustomerServeTimestamps"]);
			TotalCompletedLevels = (int)json ["TotalCompletedLevels"].i;
			LevelsSinceLastBurntDish = (int)json ["LevelsSinceLastBurntDish"].i;
			LevelsSinceLastLostCustomer = (int)json ["LevelsSinceLastLostCustomer"].i;
			PerfectLevelsRatioPerStage.FromJson (json ["PerfectLevelsRatioPerStage"]);
			TotalPerfectLevels = (int)json ["TotalPerfectLevels"].i;
			LevelCompletionTimestamps.FromJson (json ["LevelCompletionTimestamps"]);
			LongestLossStreak = (int)json ["LongestLossStreak"].i;
			TotalGoldEarned = (int)json ["TotalGoldEarned"].i;
			TipGoldEarned = (int)json ["TipGoldEarned"].i;
			TotalTaskGoldEarned = (int)json ["TotalTaskGoldEarned"].i;
			MaxExtraGoldEarnedInALevel = (int)json ["MaxExtraGoldEarnedInALevel"].i;
			TotalGoldSpentInCasino = (int)json ["TotalGoldSpentInCasino"].i;
			LongestLossStreakInCasino = (int)json ["LongestLossStreakInCasino"].i;
			MaxCasinoFirstSpinGold = (int)json ["MaxCasinoFirstSpinGold"].i;
			TotalSoldDrinks = (int)json ["TotalSoldDrinks"].i;
			LastSessionTimestamp = json ["LastSessionTimestamp"].i;
			PlayStreakDays = (int)json ["PlaySreakDays"].i;
			LongestSessionDuration = json ["LongestSessionDuration"].f;
			TotalFullyUpgradedResturants = (int)json ["TotalFullyUpgradedResturants"].i;
			TotalUnlockedResturants = (int)json ["TotalUnlockedResturants"].i;
			MaxXpEarnedFromSingleUpgrade = (int)json ["MaxXpEarnedFromSingleUpgrade"].i;
			TotalRepairmanCalls = (int)json ["TotalRepairmanCalls"].i;
			TotalGemEarned = json.HasField("TotalGemEarned") ? (int)json ["TotalGemEarned"].i : 0;
			TotalSpentGems = (int)json ["TotalSpentGems"].i;
			TotalDailyRewardGemsEarned = (int)json ["TotalDailyRewardGemsEarned"].i;
			CurrentLevel = (int)json ["CurrentLevel"].i;
			MaxThrownAwayDishesInSingleLevel = (int)json ["MaxThrownAwayDishesInSingleLevel"].i;
			TotalBurntDishes = (int)json ["TotalBurntDishes"].i;
			ThrownAwayZeroGoldDish = json ["ThrownAwayZeroGoldDish"].b;
			CompletedALevelWithoutServingMeal = json ["CompletedALevelWithoutServingMeal"].b;
			MaxOvercookedMealsLeftUntilLevelEnd = (int)json ["MaxOvercookedMealsLeftUntilLevelEnd"].i;
			MaxOvercookedMealStoveStayDuration = json ["MaxOvercookedMealStoveStayDuration"].f;
		}
	}

	/// <summary>
	/// Per-stage counters held in Stage.TaskStats, mostly dictionaries from string keys to counts.
	/// SoloSoldItems is a list, so it may hold repeats. ItemServeTimestamps maps each key to a list
	/// of long timestamps and goes through the nested collection's ToJson.
	/// </summary>
	public class TaskStats : IJsonable
	{
		public Dictionary<string, int> SoldItems = new Dictionary<string, int> ();
		public Dictionary<string, int> CookedItems = new Dictionary<string, int> ();
		public Dictionary<string, int> BurntItems = new Dictionary<string, int> ();
		public Dictionary<string, int> UsedExtras = new Dictionary<string, int> ();
		public List<string> SoloSoldItems = new List<string>();
		public Dictionary<string, int> MaxSimultaneousItemsOnTable = new Dictionary<string, int>();
		public int TotalThrownAwayFoods;

		public Dictionary<string, int> ServedCustomersPerType = new Dictionary<string, int>();
		public Dictionary<string, int> LostCustomersPerType = new Dictionary<string, int>();
		public Dictionary<string, int> TotalConsumableServedByCustomerType = new Dictionary<string, int>();
		public Dictionary<string, List<long>> ItemServeTimestamps = new Dictionary<string, List<long>>();
		/// <summary>
		/// Tracked per stage here, and also player-wide in AchievementStats under the same name;
		/// the two are separate values.
		/// </summary>
		public int LevelsSinceLastLostCustomer;

		public JSONObject ToJson ()
		{
			return new JSONObject (json =>
			{
				json.AddField ("SoldItems", SoldItems.ToJson ());
				json.AddField ("CookedItems", CookedItems.ToJson ());
				json.AddField ("BurntItems", BurntItems.ToJson ());
				json.AddField ("UsedExtras", UsedExtras.ToJson ());
				json.AddField ("SoloSoldItems", SoloSoldItems.ToJson ());
				json.AddField ("MaxSimultaneousItemsOnTable", MaxSimultaneousItemsOnTable.ToJson ());
				json.AddField ("TotalThrownAwayFoods", TotalThrownAwayFoods);
				json.AddField ("ServedCustomersPerType", ServedCustomersPerType.ToJson ());
				json.AddField ("LostCustomersPerType", LostCustomersPerType.ToJson ());
				json.AddField ("TotalConsumableServedByCustomerType", TotalConsumableServedByCustomerType.ToJson ());
				json.AddField ("ItemServeTimestamps", ItemServeTimestamps.ToJson ());
				json.AddField ("LevelsSinceLastLostCustomer", LevelsSinceLastLostCustomer);
			});
		}

		/// <summary>
		/// No key is guarded here, so a TaskStats record must carry all twelve.
		/// </summary>
		public void FromJson (JSONObject json)
		{
			SoldItems.FromJson (json ["SoldItems"]);
			CookedItems.FromJson (json ["CookedItems"]);
			BurntItems.FromJson (json ["BurntItems"]);
			UsedExtras.FromJson (json ["UsedExtras"]);
			SoloSoldItems.FromJson (json["SoloSoldItems"]);
			MaxSimultaneousItemsOnTable.FromJson (json["MaxSimultaneousItemsOnTable"]);
			TotalThrownAwayFoods = (int)json ["TotalThrownAwayFoods"].i;
			ServedCustomersPerType.FromJson (json ["ServedCustomersPerType"]);
			LostCustomersPerType.FromJson (json ["LostCustomersPerType"]);
			TotalConsumableServedByCustomerType.FromJson (json ["TotalConsumableServedByCustomerType"]);
			ItemServeTimestamps.FromJson (json ["ItemServeTimestamps"]);
			LevelsSinceLastLostCustomer = (int)json ["LevelsSinceLastLostCustomer"].i;
		}
	}

	/// <summary>
	/// Streak state for claims: the time of the last claim, the current streak and the longest
	/// streak.
	/// </summary>
	public class DailyReward : IJsonable
	{
		public long LastClaimTimestamp;
		public int CurrentStreak;
		public int MaxStreak;

		public JSONObject ToJson()
		{
			return new JSONObject(json =>
			{
				json.AddField("LastClaimTimestamp", LastClaimTimestamp);
				json.AddField("CurrentStreak", CurrentStreak);
				json.AddField("MaxStreak", MaxStreak);
			});
		}

		public void FromJson(JSONObject json)
		{
			LastClaimTimestamp = json["LastClaimTimestamp"].i;
			CurrentStreak = (int) json["CurrentStreak"].i;
            // MaxStreak is optional on load and becomes 0 without its key; LastClaimTimestamp and
            // CurrentStreak are required.
            if (json.HasField("MaxStreak"))
                MaxStreak = (int) json["MaxStreak"].i;
            else
                MaxStreak = 0;
        }
    }

    /// <summary>
    /// Same as DailyReward plus a watched-ad count. MaxStreak and totalWatchedAds default to 0 when
    /// missing, while the timestamp and current streak are required.
    /// </summary>
    public class VideoReward : IJsonable
	{
		public long LastClaimTimestamp;
		public int CurrentStreak;
		public int MaxStreak;
		public int totalWatchedAds;

		public JSONObject ToJson()
		{
			return new JSONObject(json =>
			{
				json.AddField("LastClaimTimestamp", LastClaimTimestamp);
				json.AddField("CurrentStreak", CurrentStreak);
				json.AddField("MaxStreak", MaxStreak);
				json.AddField("totalWatchedAds", totalWatchedAds);
			});
		}

		public void FromJson(JSONObject json)
		{
			LastClaimTimestamp = json["LastClaimTimestamp"].i;
			CurrentStreak = (int)json["CurrentStreak"].i;
			MaxStreak = json.HasField("MaxStreak") ? (int)json["MaxStreak"].i : 0;
			totalWatchedAds = json.HasField("totalWatchedAds") ? (int)json["totalWatchedAds"].i : 0;
		}
	}

	/// <summary>
	/// One purchase record. Price is an int, while the spent totals in ShoppingInfo are long.
	/// </summary>
	public class Bill : IJsonable
    {
		public string PackageSku;
        public long PurchaseTimestamp;
        public int Price;
        public int PlayerLevel;
        public string Token;

        public JSONObject ToJson()
        {
            return new JSONObject(json =>
            {
                json.AddField("PackageSku", PackageSku);
                json.AddField("PurchaseTimestamp", PurchaseTimestamp);
                json.AddField("Price", Price);
                json.AddField("PlayerLevel", PlayerLevel);
                json.AddField("Token", Token);
            });
        }

        /// <summary>
        /// PackageSku, PurchaseTimestamp and Price are required. PlayerLevel falls back to 0 and
        /// Token falls back to string.Empty when their keys are absent.
        /// </summary>
        public void FromJson(JSONObject json)
        {
            PackageSku = json["PackageSku"].str;
            PurchaseTimestamp = json["PurchaseTimestamp"].i;
            Price = (int)json["Price"].i;
            PlayerLevel = json.HasField("PlayerLevel") ? (int)json["PlayerLevel"].i : 0;
            Token = json.HasField("Token") ? json["Token"].str : string.Empty;
        }
    }

	/// <summary>
	/// Purchase counts and money totals per currency kind, plus the list of Bills. Money totals are
	/// long and keep full width, and counts are narrowed to int on load.
	/// </summary>
	public class ShoppingInfo : IJsonable
	{
		public int ShopVisits;
        public int goldPurchases;
        public long spentMoneyForGold;
        public int gemPurchases;
        public long spentMoneyForGem;
        public int bundlePurchases;
        public long spentMoneyForBundle;
        public List<Bill> Bills = new List<Bill>();

		public JSONObject ToJson ()
		{
			return new JSONObject (json =>
			{
				json.AddField ("ShopVisits", ShopVisits);
                json.AddField("goldPurchases", goldPurchases);
                json.AddField("spentMoneyForGold", spentMoneyForGold);
                json.AddField("gemPurchases", gemPurchases);
                json.AddField("spentMoneyForGem", spentMoneyForGem);
                json.AddField("bundlePurchases", bundlePurchases);
                json.AddField("spentMoneyForBundle", spentMoneyForBundle);
                json.AddField("Bills", Bills.ToJson<Bill>());
			});
		}

		/// <summary>
		/// Every key is optional, so an empty JSON object loads as all zeros and no bills. Example:
		/// {"ShopVisits":3,"gemPurchases":1} gives ShopVisits 3, gemPurchases 1, every other number
		/// 0 and an empty Bills list.
		/// </summary>
		public void FromJson (JSONObject json)
        {
            ShopVisits = json.HasField("ShopVisits") ? (int)json["ShopVisits"].i : 0;
            goldPurchases = json.HasField("goldPurchases") ? (int)json["goldPurchases"].i : 0;
            spentMoneyForGold = json.HasField("spentMoneyForGold") ? json["spentMoneyForGold"].i : 0;
            gemPurchases = json.HasField("gemPurchases") ? (int)json["gemPurchases"].i : 0;
            spentMoneyForGem = json.HasField("spentMoneyForGem") ? json["spentMoneyForGem"].i : 0;
            bundlePurchases = json.HasField("bundlePurchases") ? (int)json["bundlePurchases"].i : 0;
            spentMoneyForBundle = json.HasField("spentMoneyForBundle") ? json["spentMoneyForBundle"].i : 0;

            // With Bills present, the existing list is filled in place. Without it, the field gets
            // a new empty list, so a reference held to the previous list no longer reflects this
            // object.
            if (json.HasField("Bills"))
                Bills.FromJson<Bill>(json["Bills"]);
            else
                Bills = new List<Bill>();
        }
	}

	/// <summary>
	/// Two optional values, a shop-visit count and an average star value; each loads as 0 when its
	/// key is missing.
	/// </summary>
	public class PlayerLevelStat : IJsonable
	{
		public int shopVisits;
		public float averageStars;

		public JSONObject ToJson()
		{
			return new JSONObject(json =>
			{
				json.AddField("shopVisits", shopVisits);
				json.AddField("averageStars", averageStars);
			});
		}


		public void FromJson(JSONObject json)
		{
			shopVisits = json.HasField("shopVisits") ? (int)json["shopVisits"].i : 0;
			// averageStars is read through .n, the float number value, whereas other float fields
			// in this file use .f.
			averageStars = json.HasField("averageStars") ? json["averageStars"].n : 0f;
		}
	}
}
