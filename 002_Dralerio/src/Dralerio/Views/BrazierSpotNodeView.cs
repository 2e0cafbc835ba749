/*
 * Forwards occupancy changes on one brazier spot to the parent BrazierView, which merges the state
 * of all its spots.
 */
using Entitas;
using Dralerio.LevelDesign;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    public class BrazierSpotNodeView : MonoBehaviour, IOccupableSpotVisualHandler
    {
        public BrazierView ParentView;

        public void OnOccupableSpotChanged(Entity entity)
        {
            ParentView.OnOccupableSpotChanged(entity);
        }
    }
}
