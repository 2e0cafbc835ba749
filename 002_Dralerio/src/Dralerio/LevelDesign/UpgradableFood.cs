/*
 * In stage 0, deactivates this scene object when the level of the food built from MaterialType and
 * ExactType falls outside MinLevel to MaxLevel, both inclusive. For example, with bounds 1 and 3,
 * level 0 or 4 hides it.
 */
using Dralerio.Component.GameData;
using Dralerio.Component.Material;
using Dralerio.Utilities;

namespace Dralerio.LevelDesign
{
    public class UpgradableFood : LevelDesignNode
    {
        public MaterialType MaterialType;
        public int ExactType;
        public int MinLevel;
        public int MaxLevel;

        public override void Init(int stage)
        {
            if (stage != 0) return;

            var foodKey = Constants.Food.GetFoodId(MaterialType, ExactType);
            var foodLevel = StatHelper.GetFoodLevel(foodKey);
            if (foodLevel < MinLevel || foodLevel > MaxLevel)
                this.gameObject.SetActive(false);
        }

    }
}
