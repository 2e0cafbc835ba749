/*
 * In stage 1, adds a stove component to the entity already linked to this object, taking prep and
 * burn time from the equipment stat for the stove type. If no entity is linked, the object is
 * skipped. A droppable stove also gets a Droppable component.
 */
using Dralerio.Component.Cooking;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(EntityLink))]
    public class Stove : LevelDesignNode
    {
        public StoveType StoveType;
        public bool IsOn;

        public bool IsDroppable;

        public override void Init(int stage)
        {
            if (stage != 1) return;

            var displayView = this.GetComponent<EntityLink>();
            var stoveEntity = displayView.Entity;
            // Stage 1 relies on an entity linked in an earlier pass, such as the one a Spot links
            // in stage 0. If there is none, nothing is added.
            if (stoveEntity == null) return;

            Component.GameData.EquipmentStat equipmentStat = null;
            if (StoveType == StoveType.Pan)
                equipmentStat = StatHelper.GetEquipmentStat(Constants.Equipment.FryingPan);
            else if (StoveType == StoveType.Basket)
                equipmentStat = StatHelper.GetEquipmentStat(Constants.Equipment.DeepFryer);
            else if (StoveType == StoveType.Manghal)
                equipmentStat = StatHelper.GetEquipmentStat(Constants.Equipment.Manghal);
            else if (StoveType == StoveType.Furnace)
                equipmentStat = StatHelper.GetEquipmentStat(Constants.Equipment.Furnace);
            else if (StoveType == StoveType.Oven)
                equipmentStat = StatHelper.GetEquipmentStat(Constants.Equipment.Oven);

            stoveEntity.AddStove(StoveType, IsOn, equipmentStat.PrepTime, equipmentStat.BurnTime);

#pragma warning disable 612, 618
            if (IsDroppable)
                stoveEntity.AddDroppable(DropState.Distant, DropType.None, null);
#pragma warning restore 612, 618
        }


    }
}
