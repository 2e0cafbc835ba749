/*
 * In stage 1, marks the entity linked to this object as a warmer and makes it droppable in the
 * Distant state with no drop type. If no entity is linked, for instance because the required Spot
 * skipped creation for lack of portions, nothing happens.
 */
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.GameData;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(Spot))]
    public class Warmer : LevelDesignNode
    {
        public override void Init(int stage)
        {
            if (stage != 1) return;

            var displayView = this.GetComponent<EntityLink>();
            var warmerEntity = displayView.Entity;
            if (warmerEntity == null) return;
            warmerEntity.isWarmer = true;
            warmerEntity.AddDroppable(DropState.Distant, DropType.None, null);
        }
    }
}
