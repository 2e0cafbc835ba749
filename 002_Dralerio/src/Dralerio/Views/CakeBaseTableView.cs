/*
 * Shows the cake-base table art that matches the player's cake-base level and switches it between
 * idle and no-spoon art as the item is dragged. Init stage 1 reads the level once and caches the
 * matching element group. OnDraggableChanged relies on that cached group, so it must not run
 * before Init(1).
 */
using System;
using System.Linq;
using Entitas;
using Dralerio.Component.Touch;
using Dralerio.LevelDesign;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralerio.Views
{
    [Serializable]
    public class CakeBaseTableViewElements
    {
        public int Level;
        public GameObject Root;
        public SpriteRenderer IdleRenderer;
        public SpriteRenderer NoSpoonRenderer;
    }

    public class CakeBaseTableView : LevelDesignNode, IDraggableVisualHandler
    {
        /// <summary>
        /// Exactly one entry must have each reachable Level, or Single throws during Init.
        /// </summary>
        public CakeBaseTableViewElements[] ViewElements;
        public SpriteRenderer[] PickedLevelRenderers;

        CakeBaseTableViewElements _element;

        public override void Init(int stage)
        {
            switch (stage)
            {
                case 1:
                    var level = StatHelper.GetFoodLevel(Constants.Food.CakeBase);
                    foreach (var elements in ViewElements)
                    {
                        elements.Root.SetActive(elements.Level == level);
                    }

                    _element = ViewElements.Single(elements => elements.Level == level);

                    for (int i = 0; i < PickedLevelRenderers.Length; i++)
                    {
                        // Level is 1-based: level 1 turns on only index 0, level 3 only index 2.
                        PickedLevelRenderers[i].enabled = i == level - 1;
                    }

                    break;
            }
        }

        public void OnDraggableChanged(Entity entity)
        {
            DragState state = entity.draggable.State;

            // Drag states other than OnTable and OnAir hide both renderers.
            _element.IdleRenderer.enabled = state == DragState.OnTable;
            _element.NoSpoonRenderer.enabled = state == DragState.OnAir;
        }
    }
}
