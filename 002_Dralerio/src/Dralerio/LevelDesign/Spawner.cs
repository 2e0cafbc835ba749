/*
 * In stage 1, turns this scene object into a clickable spawner entity that carries a target spot
 * type and a material. This happens only when the food built from that material has a level above
 * zero.
 */
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(EntityLink))]
    public class Spawner : LevelDesignNode
    {
        public SpotType TargetSpotType;
        public MaterialType MaterialType;

        [HideInInspector]
        public int MaterialExactType;

        public override void Init(int stage)
        {
            if (stage != 1) return;

            var foodId = Constants.Food.GetFoodId(MaterialType, MaterialExactType);
            var foodLevel = StatHelper.GetFoodLevel(foodId);
            // A level of 0 or below leaves the object with no entity and no link.
            if (foodLevel > 0)
            {
                var gameplayContext = Pools.sharedInstance.gameplay;
                var spawnerEntity = gameplayContext.CreateEntity();
                spawnerEntity.AddView(this.gameObject);
                this.gameObject.Link(spawnerEntity, gameplayContext);

                spawnerEntity.AddSpawner(TargetSpotType);
                spawnerEntity.AddMaterial(MaterialType, MaterialExactType);
                spawnerEntity.isClickable = true;
            }
        }

    }
}
