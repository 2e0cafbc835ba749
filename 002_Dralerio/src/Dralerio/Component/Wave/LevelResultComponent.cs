/*
 * Single gameplay-pool component with a level's outcome: duration, success now and before, stars,
 * xp and gold split into base, tip and total, reward gem and gold, and customer counts.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Wave
{

    [Pool("Gameplay"), SingleEntity]
    public class LevelResultComponent : IComponent
    {

        public float Duration;
        public bool Success;
        public bool PrevSuccess;
        public int StarsGained;

        public int XpGained;
        public int GoldGained;
        /// <summary>
        /// An int here, while LevelComponent keeps tip gold as a float.
        /// </summary>
        public int TipGoldGained;
        public int TotalGoldGained;

        public int RewardGem;
        public int RewardGold;

        public int CustomersServed;
        public int CustomersLost;

    }

}
