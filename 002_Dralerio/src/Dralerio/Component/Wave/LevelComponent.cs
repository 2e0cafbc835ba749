/*
 * Single gameplay-pool component for the running level. It holds the base and extra level data,
 * the extra time and index limit, an ended flag, and running tallies of order index, elapsed time,
 * xp, gold, tips and customers.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.GameData;

namespace Dralerio.Component.Wave
{

    [Pool("Gameplay"), SingleEntity]
    public class LevelComponent : IComponent
    {

        public Level Data;
        public Level ExtraData;
        public float ExtraTime;
        public int ExtraIdxLimit;

        public bool Ended = false;
        public int OrderIdx;
        public float TimeElapsed;
        public int XpGained;
        public int GoldGained;
        public float TipGoldGained;
        public int CustomersServed;
        public int CustomersLost;

    }

}
