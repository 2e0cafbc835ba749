/*
 * Applies CompleteFriesEvent entities to the fries they name. A sauce material adds its sauce only
 * if the fries already have potato and don't already have that sauce. After the loop, every event
 * entity is destroyed.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Event.Material;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class FriesPreparationSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = GameplayMatcher.CompleteFriesEvent.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                var evt = entity.completeFriesEvent;
                var fries = evt.FriesEntity;
                var material = evt.MaterialEntity;
                
                // A dropped entity without a Material component changes nothing.
                if(!material.hasMaterial)
                    continue;
                
                if (material.material.Type == MaterialType.Sauce)
                {
                    // Sauce is refused until HasPotato is true.
                    if(!fries.fries.HasPotato)
                        continue;
                    
                    var sauceType = (SauceType) material.material.ExactType;

                    // The Sauces set holds each sauce at most once.
                    if (fries.fries.Sauces.Contains(sauceType))
                        continue;
                    
                    fries.fries.Sauces.Add(sauceType);
                }
                
                // Reached by accepted sauces and also by materials of any other type. Those other
                // types change nothing but still trigger the replacement.
                fries.TriggerComponentReplacement(GameplayComponentIds.Fries);
            }

            // Every event is consumed, accepted or rejected.
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);    
            }
        }
    }
}
