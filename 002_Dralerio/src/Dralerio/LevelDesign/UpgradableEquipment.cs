/*
 * In stage 0, deactivates this scene object unless the equipment of the chosen type has a
 * PortionAtOnce between MinPortions and MaxPortion, both ends inclusive. A type with no mapped key
 * leaves the object active. The object is only ever deactivated here, never reactivated.
 */
using Dralerio.Component.GameData;
using Dralerio.Utilities;

namespace Dralerio.LevelDesign
{
    public class UpgradableEquipment : LevelDesignNode
    {
        public EquipmentType EquipmentType;
        public int MinPortions;
        public int MaxPortion;

        public override void Init(int stage)
        {
            if (stage != 0) return;

            var equipKey = string.Empty;
            // TableTop maps to the sandwich plate key and Fridge to the drink fridge key. Any
            // unlisted type leaves the key empty.
            if (EquipmentType == EquipmentType.Fridge)
                equipKey = Constants.Equipment.DrinkFridge;
            else if (EquipmentType == EquipmentType.FryingPan)
                equipKey = Constants.Equipment.FryingPan;
            else if (EquipmentType == EquipmentType.TableTop)
                equipKey = Constants.Equipment.SandwichPlate;
            else if (EquipmentType == EquipmentType.FoodWarmer)
                equipKey = Constants.Equipment.FoodWarmer;
            else if (EquipmentType == EquipmentType.Fryer)
                equipKey = Constants.Equipment.DeepFryer;
            else if (EquipmentType == EquipmentType.Pashmaker)
                equipKey = Constants.Equipment.Pashmaker;
            else if (EquipmentType == EquipmentType.Oven)
                equipKey = Constants.Equipment.Oven;
            else if (EquipmentType == EquipmentType.Manghal)
                equipKey = Constants.Equipment.Manghal;
            else if (EquipmentType == EquipmentType.CakePlate)
                equipKey = Constants.Equipment.CakePlate;
            else if (EquipmentType == EquipmentType.PizzaPlate)
                equipKey = Constants.Equipment.PizzaPlate;

            if (!string.IsNullOrEmpty(equipKey))
            {
                var eqStat = StatHelper.GetEquipmentStat(equipKey);
                // A missing stat also hides the object. For example, with MinPortions 2 and
                // MaxPortion 4, a PortionAtOnce of 1 or 5 hides it, while 2 to 4 keeps it active.
                if (eqStat == null || eqStat.PortionAtOnce < MinPortions || eqStat.PortionAtOnce > MaxPortion)
                    this.gameObject.SetActive(false);
            }
        }

    }
}
