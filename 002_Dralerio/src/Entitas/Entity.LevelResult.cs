/*
 * Records a level's outcome on an entity: duration, success and previous-success flags, stars, xp,
 * gold, tip gold and total gold gained, gem and gold rewards, and customers served and lost. Add
 * and Replace fill a fresh LevelResultComponent from all twelve values at the gameplay LevelResult
 * index; Replace returns this entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        public LevelResultComponent levelResult { get { return (LevelResultComponent)GetComponent(GameplayComponentIds.LevelResult); } }
        public bool hasLevelResult { get { return HasComponent(GameplayComponentIds.LevelResult); } }

        /// <summary>
        /// Every value is taken as passed: TotalGoldGained is not computed from GoldGained and
        /// TipGoldGained here, and no range is checked, so the caller keeps them consistent.
        /// </summary>
        public Entity AddLevelResult(float newDuration, bool newSuccess, bool newPrevSuccess, int newStarsGained, int newXpGained, int newGoldGained, int newTipGoldGained, int newTotalGoldGained, int newRewardGem, int newRewardGold, int newCustomersServed, int newCustomersLost) {
            var Comp = this.CreateComponent<LevelResultComponent>(GameplayComponentIds.LevelResult);
            Comp.Duration = newDuration;
            Comp.Success = newSuccess;
            // PrevSuccess sits beside Success so both flags travel together in one component.
            Comp.PrevSuccess = newPrevSuccess;
            Comp.StarsGained = newStarsGained;
            Comp.XpGained = newXpGained;
            Comp.GoldGained = newGoldGained;
            // TipGoldGained is an int here, while LevelComponent keeps tip gold as a float.
            Comp.TipGoldGained = newTipGoldGained;
            Comp.TotalGoldGained = newTotalGoldGained;
            Comp.RewardGem = newRewardGem;
            Comp.RewardGold = newRewardGold;
            Comp.CustomersServed = newCustomersServed;
            Comp.CustomersLost = newCustomersLost;
            return AddComponent(GameplayComponentIds.LevelResult, Comp);
        }

        public Entity ReplaceLevelResult(float newDuration, bool newSuccess, bool newPrevSuccess, int newStarsGained, int newXpGained, int newGoldGained, int newTipGoldGained, int newTotalGoldGained, int newRewardGem, int newRewardGold, int newCustomersServed, int newCustomersLost) {
            var Comp = this.CreateComponent<LevelResultComponent>(GameplayComponentIds.LevelResult);
            Comp.Duration = newDuration;
            Comp.Success = newSuccess;
            Comp.PrevSuccess = newPrevSuccess;
            Comp.StarsGained = newStarsGained;
            Comp.XpGained = newXpGained;
            Comp.GoldGained = newGoldGained;
            Comp.TipGoldGained = newTipGoldGained;
            Comp.TotalGoldGained = newTotalGoldGained;
            Comp.RewardGem = newRewardGem;
            Comp.RewardGold = newRewardGold;
            Comp.CustomersServed = newCustomersServed;
            Comp.CustomersLost = newCustomersLost;
            ReplaceComponent(GameplayComponentIds.LevelResult, Comp);
            return this;
        }

        public Entity RemoveLevelResult() {
            return RemoveComponent(GameplayComponentIds.LevelResult);
        }
    }
}
