/*
 * Data types for upgradable things. An Upgrade gives a name with gold, gem and xp amounts, and
 * LazyUpgrade adds a duration. Stat subclasses hold the effect values for equipment, food and
 * interior. Upgradable ties these together as an array of upgrade and stat pairs, with a minimum
 * stage level and an id.
 */
using System.Collections.Generic;
using Dralerio.Component.Currency;
using Dralerio.Utilities;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Entitas;
using Dralerio.Ui.Controllers;

namespace Dralerio.Component.GameData
{
    public class Upgrade
    {
        public string Name;

        public int Gold;

        public int Gem;

        public int Xp;
    }

    public class LazyUpgrade : Upgrade
    {
        public float UpgradeDuration;
    }

    public class Stat
    {
    }

    public class EquipmentStat : Stat
    {
        public int PortionAtOnce;

        public float PrepTime;

        public float BurnTime;
    }

    public class FoodStat : Stat
    {
        public int PricePerPortion;

        public int XpPerPortion;
    }

    public class RefillableFoodStat : FoodStat
    {
        /// <summary>
        /// Shared constant 6 for every refillable food.
        /// </summary>
        public const int MaxCount = 6;

        public int RefillGem;
    }

    public class InteriorStat : Stat
    {
        public int ExtraClientsIncrease;

        public float CustomerWaitingTimeIncrease;

        public float TipAmountIncrease;

        public float TipTimeIncrease;
    }

    public class Upgradable
    {
        public string Id;

        public string Name;

        public int MinStageLevel;

        public KeyValuePair<Upgrade, Stat>[] Upgrades;
    }
}
