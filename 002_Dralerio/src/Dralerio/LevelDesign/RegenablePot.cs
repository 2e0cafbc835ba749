/*
 * In stage 1, creates a refilling pot entity with this scene object as its view and links the two.
 * Drinks take their size and refill time from the drink fridge stat. Consumables start with the
 * player's stock, capped, and get zero capacity and zero refill time. The material is added last,
 * except for a drink with no fridge stat, whose entity is destroyed first.
 */
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(EntityLink))]
    public class RegenablePot : LevelDesignNode
    {
        public MaterialType MaterialType;
        public int MaterialExactType;

        public override void Init(int stage)
        {
            if (stage != 1) return;

            var pools = Pools.sharedInstance;
            var gameplayContext = pools.gameplay;

            var regenablePotEntity = gameplayContext.CreateEntity();
            regenablePotEntity.AddView(this.gameObject);
            this.gameObject.Link(regenablePotEntity, gameplayContext);

            // A missing fridge stat destroys the new entity and returns before any pot,
            // regenerator or material is added.
            if (MaterialType == MaterialType.Drink)
            {
                var equipmentStat = StatHelper.GetEquipmentStat(Constants.Equipment.DrinkFridge);

                if (equipmentStat == null)
                {
                    pools.gameplay.DestroyEntity(regenablePotEntity);
                    return;
                }

                // For drinks, capacity is the fridge's PortionAtOnce, remaining starts at 0, and
                // the regenerator takes the fridge's PrepTime.
                regenablePotEntity.AddPot(equipmentStat.PortionAtOnce, 0);
                regenablePotEntity.AddRegenator(equipmentStat.PrepTime, 0);
            }
            else if (MaterialType == MaterialType.Consumable)
            {
                var foodId = Constants.Food.GetFoodId(MaterialType.Consumable, MaterialExactType);
                var count = StatHelper.GetConsumableCount(foodId);   
                // For consumables, the stock is capped by RefillableFoodStat.MaxCount. For
                // example, a stock of 12 with a MaxCount of 10 gives 10.
                regenablePotEntity.AddPot(0, Mathf.Min(count, RefillableFoodStat.MaxCount));
                regenablePotEntity.AddRegenator(0, 0);
            }

            regenablePotEntity.AddMaterial(MaterialType, MaterialExactType);
        }

    }
}
