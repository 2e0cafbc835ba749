/*
 * Creates an ajil item for each free Ajil spot that enters the group of entities holding both Spot
 * and Occupable. The spot's index chooses the ajil type and its prefab. The new entity gets a
 * material tag, a draggable state on the table, an empty view slot and a link back to the spot it
 * sits on. Spots of other types and occupied spots are ignored.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.LevelDesign;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class AjilSpawnSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;
        private int _level;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = Matcher.AllOf(
                    GameplayMatcher.Spot,
                    GameplayMatcher.Occupable)
                .OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                if(entity.spot.Type != Dralerio.Component.Placement.SpotType.Ajil)
                    continue;
                
                if(entity.occupable.IsOccupied)
                    continue;

                var ajil = _pool.CreateEntity();

                // The spot's Index is read directly as the AjilType. Only Peste, Fandogh and
                // Badoom are matched to a prefab below.
                var type = (AjilType) entity.spot.Index;

                UnityEngine.GameObject view = null;
                if (type == AjilType.Peste)
                {
                    view = PrefabRepository.Instance.AjilPesteView;
                }
                else if (type == AjilType.Fandogh)
                {
                    view = PrefabRepository.Instance.AjilFandoghView;
                }
                else if (type == AjilType.Badoom)
                {
                    view = PrefabRepository.Instance.AjilBadoomView;
                }

                ajil.AddInstantiable(view);
                ajil.AddMaterial(MaterialType.Ajil, (int) type);
                // The item starts on the table with the Cholo drop type and a default last value.
                ajil.AddDraggable(Dralerio.Component.Touch.DropType.Cholo, Dralerio.Component.Touch.DragState.OnTable,
                    default);
                ajil.AddView(null);
                // Placeable holds the spot entity, which ties the item to the spot it filled.
                ajil.AddPlaceable(entity);
            }
        }
    }
}
