/*
 * Stores the game's loaded data tables on an entity: dictionaries of stages, achievements, shop
 * items, customers, tutorial texts and bazaar messages, plus lists of hints, player levels, daily
 * rewards and video rewards. Unlike the other components in this set, it is indexed by
 * DataComponentIds rather than GameplayComponentIds. Add and Replace fill a fresh GameComponent
 * from all ten tables; Replace returns this entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.GameData;
using System.Collections.Generic;

namespace Entitas {
    public partial class Entity {
        public GameComponent game { get { return (GameComponent)GetComponent(DataComponentIds.Game); } }
        public bool hasGame { get { return HasComponent(DataComponentIds.Game); } }

        /// <summary>
        /// Tables are looked up by string id, except BazaarMessages, which is keyed by int.
        /// </summary>
        public Entity AddGame(Dictionary<string,Stage> newStages, Dictionary<string,Achievement> newAchievements, Dictionary<string,ShopItem> newShopItems, Dictionary<string,Customer> newCustomers, List<string> newHints, Dictionary<string,string> newTutorialTexts, List<PlayerLevel> newPlayerLevels, Dictionary<int,BazaarMessage> newBazaarMessages, List<DailyReward> newDailyRewards, List<VideoReward> newVideoRewards) {
            var Comp = this.CreateComponent<GameComponent>(DataComponentIds.Game);
            // Each collection is stored by reference, so the component shares the caller's
            // dictionaries and lists rather than copying them.
            Comp.Stages = newStages;
            Comp.Achievements = newAchievements;
            Comp.ShopItems = newShopItems;
            Comp.Customers = newCustomers;
            Comp.Hints = newHints;
            Comp.TutorialTexts = newTutorialTexts;
            Comp.PlayerLevels = newPlayerLevels;
            Comp.BazaarMessages = newBazaarMessages;
            Comp.DailyRewards = newDailyRewards;
            Comp.VideoRewards = newVideoRewards;
            return AddComponent(DataComponentIds.Game, Comp);
        }

        public Entity ReplaceGame(Dictionary<string,Stage> newStages, Dictionary<string,Achievement> newAchievements, Dictionary<string,ShopItem> newShopItems, Dictionary<string,Customer> newCustomers, List<string> newHints, Dictionary<string,string> newTutorialTexts, List<PlayerLevel> newPlayerLevels, Dictionary<int,BazaarMessage> newBazaarMessages, List<DailyReward> newDailyRewards, List<VideoReward> newVideoRewards) {
            var Comp = this.CreateComponent<GameComponent>(DataComponentIds.Game);
            Comp.Stages = newStages;
            Comp.Achievements = newAchievements;
            Comp.ShopItems = newShopItems;
            Comp.Customers = newCustomers;
            Comp.Hints = newHints;
            Comp.TutorialTexts = newTutorialTexts;
            Comp.PlayerLevels = newPlayerLevels;
            Comp.BazaarMessages = newBazaarMessages;
            Comp.DailyRewards = newDailyRewards;
            Comp.VideoRewards = newVideoRewards;
            ReplaceComponent(DataComponentIds.Game, Comp);
            return this;
        }

        public Entity RemoveGame() {
            return RemoveComponent(DataComponentIds.Game);
        }
    }
}
