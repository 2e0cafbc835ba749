/*
 * In stage 0, deactivates this scene object unless the equipment with this Id is at exactly Level.
 * For example, Level 2 stays visible only at equipment level 2.
 */
using Dralerio.Component.GameData;
using Dralerio.Utilities;

namespace Dralerio.LevelDesign
{
    public class UpgradableEquipmentLevel : LevelDesignNode
    {
        public string Id;
        public int Level;

        public override void Init(int stage)
        {
            if (stage != 0) return;

            var eqLevel = StatHelper.GetEquipmentLevel(Id);

            if (eqLevel != Level)
                this.gameObject.SetActive(false);
        }

    }
}
