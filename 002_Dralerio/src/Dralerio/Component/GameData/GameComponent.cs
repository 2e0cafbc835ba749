/*
 * Entitas component in the Data pool, marked SingleEntity so the pool holds at most one entity
 * with it. It carries the game's catalogues: stages, achievements, shop items, customers, hints,
 * tutorial texts, levels and rewards.
 */
using Entitas;
using Entitas.CodeGenerator;
using System.Collections.Generic;

namespace Dralerio.Component.GameData {

	[Pool ("Data")]
	[SingleEntity]
	public class GameComponent : IComponent {
		public Dictionary<string, Stage> Stages;
		public Dictionary<string, Achievement> Achievements;
		public Dictionary<string, ShopItem> ShopItems;
		public Dictionary<string, Customer> Customers;
		public List<string> Hints;
		public Dictionary<string, string> TutorialTexts;
		public List<PlayerLevel> PlayerLevels;
        public Dictionary<int, BazaarMessage> BazaarMessages;
        public List<DailyReward> DailyRewards;
        public List<VideoReward> VideoRewards;
	}

}
