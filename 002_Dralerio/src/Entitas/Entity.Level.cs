/*
 * Holds a level's running state on an entity: its game data and extra data, extra time, an extra
 * index limit, an ended flag, the current order index, elapsed time, and running totals for xp,
 * gold, tip gold and customers served or lost. Add and Replace fill a fresh LevelComponent from
 * all twelve values at the gameplay Level index; Replace returns this entity and Remove clears the
 * slot.
 */
using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        public LevelComponent level { get { return (LevelComponent)GetComponent(GameplayComponentIds.Level); } }
        public bool hasLevel { get { return HasComponent(GameplayComponentIds.Level); } }

        /// <summary>
        /// Data and ExtraData are both GameData.Level values, so a level carries a second set of
        /// level data next to the main one.
        /// </summary>
        public Entity AddLevel(Dralerio.Component.GameData.Level newData, Dralerio.Component.GameData.Level newExtraData, float newExtraTime, int newExtraIdxLimit, bool newEnded, int newOrderIdx, float newTimeElapsed, int newXpGained, int newGoldGained, float newTipGoldGained, int newCustomersServed, int newCustomersLost) {
            var Comp = this.CreateComponent<LevelComponent>(GameplayComponentIds.Level);
            Comp.Data = newData;
            Comp.ExtraData = newExtraData;
            Comp.ExtraTime = newExtraTime;
            Comp.ExtraIdxLimit = newExtraIdxLimit;
            Comp.Ended = newEnded;
            Comp.OrderIdx = newOrderIdx;
            Comp.TimeElapsed = newTimeElapsed;
            Comp.XpGained = newXpGained;
            Comp.GoldGained = newGoldGained;
            // Tip gold is a float here, unlike the int tip gold in LevelResultComponent, so
            // fractional tips can accumulate.
            Comp.TipGoldGained = newTipGoldGained;
            Comp.CustomersServed = newCustomersServed;
            Comp.CustomersLost = newCustomersLost;
            return AddComponent(GameplayComponentIds.Level, Comp);
        }

        /// <summary>
        /// Any single update, such as bumping CustomersServed, must resend all twelve values.
        /// </summary>
        public Entity ReplaceLevel(Dralerio.Component.GameData.Level newData, Dralerio.Component.GameData.Level newExtraData, float newExtraTime, int newExtraIdxLimit, bool newEnded, int newOrderIdx, float newTimeElapsed, int newXpGained, int newGoldGained, float newTipGoldGained, int newCustomersServed, int newCustomersLost) {
            var Comp = this.CreateComponent<LevelComponent>(GameplayComponentIds.Level);
            Comp.Data = newData;
            Comp.ExtraData = newExtraData;
            Comp.ExtraTime = newExtraTime;
            Comp.ExtraIdxLimit = newExtraIdxLimit;
            Comp.Ended = newEnded;
            Comp.OrderIdx = newOrderIdx;
            Comp.TimeElapsed = newTimeElapsed;
            Comp.XpGained = newXpGained;
            Comp.GoldGained = newGoldGained;
            Comp.TipGoldGained = newTipGoldGained;
            Comp.CustomersServed = newCustomersServed;
            Comp.CustomersLost = newCustomersLost;
            ReplaceComponent(GameplayComponentIds.Level, Comp);
            return this;
        }

        public Entity RemoveLevel() {
            return RemoveComponent(GameplayComponentIds.Level);
        }
    }
}
