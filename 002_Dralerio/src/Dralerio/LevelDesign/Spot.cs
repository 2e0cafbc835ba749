/*
 * In stage 0, turns this scene object into a spot entity, unless the equipment behind its spot
 * type allows too few portions for this spot's index. The spot type is mapped to an equipment key,
 * with a Warmer component checked as the last fallback. Spots that get no key are always created.
 * Occupable spots also get an Occupable component set to false and null.
 */
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.Placement;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(EntityLink))]
    public class Spot : LevelDesignNode
    {
        public int Index;
        public SpotType SpotType;
        public bool IsOccupable;

        public override void Init(int stage)
        {
            if (stage != 0) return;

            var pools = Pools.sharedInstance;

            // Basket and FriedMushroom both map to the deep fryer, and Furnace and NoonDooni both
            // map to the furnace. The Warmer check runs only for spot types not listed before it.
            var equipKey = string.Empty;
            if (SpotType == SpotType.Pan)
                equipKey = Constants.Equipment.FryingPan;
            else if (SpotType == SpotType.Basket)
                equipKey = Constants.Equipment.DeepFryer;
            else if (SpotType == SpotType.Sandwich)
                equipKey = Constants.Equipment.SandwichPlate;
            else if (SpotType == SpotType.Fries)
                equipKey = Constants.Equipment.FriesPlate;
            else if (SpotType == SpotType.Manghal)
                equipKey = Constants.Equipment.Manghal;
            else if (SpotType == SpotType.Cholo)
                equipKey = Constants.Equipment.Plates;
            else if (SpotType == SpotType.Furnace || SpotType == SpotType.NoonDooni)
                equipKey = Constants.Equipment.Furnace;
            else if (SpotType == SpotType.Soup)
                equipKey = Constants.Equipment.SoupPot;
            else if (SpotType == SpotType.Cake)
                equipKey = Constants.Equipment.CakePlate;
            else if (SpotType == SpotType.Oven)
                equipKey = Constants.Equipment.Oven;
            else if (SpotType == SpotType.Pizza)
                equipKey = Constants.Equipment.PizzaPlate;
            else if (SpotType == SpotType.FriedMushroom)
                equipKey = Constants.Equipment.DeepFryer;
            else if (GetComponent<Warmer>() != null)
                equipKey = Constants.Equipment.FoodWarmer;


            // Index acts as a slot check. With PortionAtOnce 3, spots with Index 0, 1 and 2 are
            // created, while Index 3 or more returns early. A missing stat also returns without
            // creating an entity.
            if (!string.IsNullOrEmpty(equipKey))
            {
                var eqStat = StatHelper.GetEquipmentStat(equipKey);
                if (eqStat == null || Index >= eqStat.PortionAtOnce)
                    return;
            }

            var spotEntity = pools.gameplay.CreateEntity();
            spotEntity.AddView(this.gameObject);
            this.gameObject.Link(spotEntity, pools.gameplay);
            spotEntity.AddSpot(this.gameObject.name, Index, SpotType);
            if (IsOccupable)
                spotEntity.AddOccupable(false, null);
        }
    }
}
