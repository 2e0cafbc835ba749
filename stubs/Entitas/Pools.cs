// Stand-in for the Entitas framework: the core of Pools (the shared instance and CreatePool); the generated part
// with the game's pools lives beside the generated code in 002_Dralerio/src/Entitas.
using System;

namespace Entitas
{
    public partial class Pools
    {
        static Pools _sharedInstance;

        /// <summary>Made on first use.</summary>
        public static Pools sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new Pools();
                }
                return _sharedInstance;
            }
        }

        public static Pool CreatePool(string poolName, int totalComponents, string[] componentNames, Type[] componentTypes)
        {
            return new Pool(totalComponents, 0, new PoolMetaData(poolName, componentNames, componentTypes));
        }
    }
}
