/*
 * At stage 0, turns this object into a gameplay spot entity, optionally occupable, unless the
 * equipment behind its spot type rules it out. Spot types with an equipment key are kept only when
 * Index is below the equipment's PortionAtOnce and that value lies within MinPortions to
 * MaxPortion.
 */
using Entitas;
using Dralerio.Component.Placement;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(Views.EntityLink))]
    public class MinMaxSpot : LevelDesignNode
    {
        public int Index;
        public int MinPortions;
        public int MaxPortion;
        public SpotType SpotType;
        public bool IsOccupable;

        public override void Init(int stage)
        {
            if (stage != 0)
                return;

            var pools = Pools.sharedInstance;
            var equipKey = string.Empty;
            
            switch (SpotType)
            {
                case SpotType.Sandwich:
                    equipKey = Constants.Equipment.SandwichPlate;
                    break;
                case SpotType.Pan: 
                    equipKey = Constants.Equipment.FryingPan;
                    break;
                case SpotType.Basket: 
                    equipKey = Constants.Equipment.DeepFryer;
                    break;
                case SpotType.Manghal:
                    equipKey = Constants.Equipment.Manghal;
                    break;
                default:
                    // Other spot types count as food-warmer spots only when a Warmer component is
                    // present; otherwise no equipment check is made and the spot is always
                    // created.
                    if (GetComponent<Warmer>() != null)
                        equipKey = Constants.Equipment.FoodWarmer;
                    break;
            }

            if (!string.IsNullOrEmpty(equipKey))
            {
                var stat = StatHelper.GetEquipmentStat(equipKey);
                // E.g. with PortionAtOnce 3, MinPortions 2 and MaxPortion 4, Index 0 to 2 create
                // spots and Index 3 does not; a missing stat creates none.
                if (stat == null || Index >= stat.PortionAtOnce || stat.PortionAtOnce < MinPortions || stat.PortionAtOnce > MaxPortion)
                    return;
            }

            var spotEntity = pools.gameplay.CreateEntity();
            spotEntity.AddView(gameObject);
            gameObject.Link(spotEntity, pools.gameplay);

            spotEntity.AddSpot(gameObject.name, Index, SpotType);
            if (IsOccupable)
                spotEntity.AddOccupable(false, null);
        }
    }
}
