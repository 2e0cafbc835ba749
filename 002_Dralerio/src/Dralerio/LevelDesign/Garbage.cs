/*
 * At stage 1, links this object to a new gameplay entity flagged as garbage and droppable,
 * starting in the Distant state with no drop type.
 */
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(Views.EntityLink))]
    public class Garbage : LevelDesignNode
    {
        public override void Init(int stage)
        {
            if (stage != 1)
                return;

            var pools = Pools.sharedInstance;
            var entity = pools.gameplay.CreateEntity();
            entity.AddView(gameObject);
            gameObject.Link(entity, pools.gameplay);
            entity.isGarbage = true;
            entity.AddDroppable(DropState.Distant, DropType.None, null);
        }
    }
}
