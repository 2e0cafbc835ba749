/*
 * Holds the player profile as a Data-pool component under DataComponentIds.Player. It covers
 * device and version strings, counters such as logins, gem, gold, XP and level, and nested records
 * for stages, achievements, tutorial progress, rewards and shopping. Add and Replace take the same
 * twenty-four arguments in the same order and copy each one into a newly created Player before
 * attaching it. A field added to Player must therefore be threaded through both signatures and
 * their callers. Replace returns this, while Add returns what AddComponent gives back.
 */
using Entitas;
using Dralerio.Component.PlayerData;
using System.Collections.Generic;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 4 is Player's in the Data pool; completeCakeEvent's slot 4 is the Gameplay pool's,
        /// and an entity belongs to one pool.
        /// </summary>
        public Player player { get { return (Player)GetComponent(DataComponentIds.Player); } }
        /// <summary>
        /// Check this before reading player, because GetComponent on an empty index throws in
        /// Entitas.
        /// </summary>
        public bool hasPlayer { get { return HasComponent(DataComponentIds.Player); } }

        /// <summary>
        /// Arguments of the same type sit side by side, such as the four leading strings and the
        /// five ints from Gem to totalTries, so passing gold where gem belongs compiles and is
        /// stored silently.
        /// </summary>
        public Entity AddPlayer(string newDeviceSerialNumber, string newDeviceID, string newGameVersion, string newSource, int newAbTestSegment, int newLogins, string newId, string newName, int newGem, int newGold, int newXp, int newLevel, int newTotalTries, string newHash, Dictionary<string,Stage> newStages, Dictionary<string,Achievement> newAchievements, AchievementStats newStats, SortedList<string,bool> newTutorialProgress, DailyReward newDailyReward, VideoReward newVideoReward, ShoppingInfo newShoppingInfo, List<PlayerLevelStat> newPlayerLevelStats, HashSet<string> newClaimedSpecialRewards, bool newPayingUser) {
            var Comp = this.CreateComponent<Player>(DataComponentIds.Player);
            Comp.deviceSerialNumber = newDeviceSerialNumber;
            Comp.deviceID = newDeviceID;
            Comp.gameVersion = newGameVersion;
            Comp.source = newSource;
            Comp.abTestSegment = newAbTestSegment;
            Comp.logins = newLogins;
            Comp.Id = newId;
            Comp.Name = newName;
            Comp.Gem = newGem;
            Comp.Gold = newGold;
            Comp.Xp = newXp;
            Comp.Level = newLevel;
            Comp.totalTries = newTotalTries;
            Comp.Hash = newHash;
            Comp.Stages = newStages;
            Comp.Achievements = newAchievements;
            Comp.Stats = newStats;
            // TutorialProgress is a SortedList, so its entries stay ordered by their string key.
            Comp.TutorialProgress = newTutorialProgress;
            Comp.DailyReward = newDailyReward;
            Comp.VideoReward = newVideoReward;
            Comp.ShoppingInfo = newShoppingInfo;
            Comp.playerLevelStats = newPlayerLevelStats;
            // ClaimedSpecialRewards is a HashSet, so each reward id is held at most once.
            Comp.ClaimedSpecialRewards = newClaimedSpecialRewards;
            Comp.PayingUser = newPayingUser;
            // All twenty-four fields are set before attaching, so anything Entitas notifies on add
            // reads a complete profile.
            return AddComponent(DataComponentIds.Player, Comp);
        }

        /// <summary>
        /// To change a single value such as Gold, callers must pass every other field back
        /// unchanged, because any argument left at a default overwrites the stored value.
        /// </summary>
        public Entity ReplacePlayer(string newDeviceSerialNumber, string newDeviceID, string newGameVersion, string newSource, int newAbTestSegment, int newLogins, string newId, string newName, int newGem, int newGold, int newXp, int newLevel, int newTotalTries, string newHash, Dictionary<string,Stage> newStages, Dictionary<string,Achievement> newAchievements, AchievementStats newStats, SortedList<string,bool> newTutorialProgress, DailyReward newDailyReward, VideoReward newVideoReward, ShoppingInfo newShoppingInfo, List<PlayerLevelStat> newPlayerLevelStats, HashSet<string> newClaimedSpecialRewards, bool newPayingUser) {
            var Comp = this.CreateComponent<Player>(DataComponentIds.Player);
            Comp.deviceSerialNumber = newDeviceSerialNumber;
            Comp.deviceID = newDeviceID;
            Comp.gameVersion = newGameVersion;
            Comp.source = newSource;
            Comp.abTestSegment = newAbTestSegment;
            Comp.logins = newLogins;
            Comp.Id = newId;
            Comp.Name = newName;
            Comp.Gem = newGem;
            Comp.Gold = newGold;
            Comp.Xp = newXp;
            Comp.Level = newLevel;
            Comp.totalTries = newTotalTries;
            Comp.Hash = newHash;
            Comp.Stages = newStages;
            Comp.Achievements = newAchievements;
            Comp.Stats = newStats;
            Comp.TutorialProgress = newTutorialProgress;
            Comp.DailyReward = newDailyReward;
            Comp.VideoReward = newVideoReward;
            Comp.ShoppingInfo = newShoppingInfo;
            Comp.playerLevelStats = newPlayerLevelStats;
            Comp.ClaimedSpecialRewards = newClaimedSpecialRewards;
            Comp.PayingUser = newPayingUser;
            ReplaceComponent(DataComponentIds.Player, Comp);
            return this;
        }

        public Entity RemovePlayer() {
            return RemoveComponent(DataComponentIds.Player);
        }
    }
}
