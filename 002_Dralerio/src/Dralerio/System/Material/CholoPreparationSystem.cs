/*
 * Applies CompleteCholoEvent entities, each of which pairs a cholo with a material dropped on it.
 * A cholo takes one base, one meal and any number of distinct extras, each under its own rule. An
 * accepted step changes the cholo component in place and triggers its replacement. Every event
 * entity is destroyed after the loop, whether its step was accepted or not.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Event.Material;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class CholoPreparationSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = GameplayMatcher.CompleteCholoEvent.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                var evt = entity.completeCholoEvent;
                var cholo = evt.CholoEntity;
                var material = evt.MaterialEntity;
                
                // A dropped entity without a Material component changes nothing.
                if(!material.hasMaterial)
                    continue;
            
                if (material.material.Type == MaterialType.CholoBase)
                {
                    // Only the first base is accepted.
                    if (cholo.cholo.Base != CholoBase.None)
                        continue;
                    
                    var choloBase = (CholoBase) material.material.ExactType;
                    cholo.cholo.Base = choloBase;

                    // A material that has a Pot acts as a source: it loses one serving and
                    // broadcasts the change instead of being destroyed. This method does not
                    // handle Remaining reaching zero.
                    if (material.hasPot)
                    {
                        material.pot.Remaining--;
                        material.TriggerComponentReplacement(GameplayComponentIds.Pot);
                    }
                    else
                    {
                        _pool.DestroyEntity(material);    
                    }
                }
                else if (material.material.Type == MaterialType.Meal)
                {
                    if (cholo.cholo.Meal != MealType.None)
                        continue;

                    // Warmable meals skip the cooked check. A non-warmable meal that has no
                    // Cookable component is also accepted. A non-warmable cookable meal must be
                    // Cooked.
                    if (!material.isWarmable)
                    {
                        if(material.hasCookable)
                            if(material.cookable.Stage != CookingStage.Cooked)
                                continue;
                    }
                    
                    var mealType = (MealType) material.material.ExactType;
                    cholo.cholo.Meal = mealType;
            
                    _pool.DestroyEntity(material);
                }
                else if (material.material.Type == MaterialType.Extras)
                {
                    var extrasType = (ExtrasType) material.material.ExactType;

                    // Only fish has to be cooked; other extras are accepted raw.
                    if (extrasType == ExtrasType.Fish)
                    {
                        if (material.cookable.Stage != CookingStage.Cooked)
                            continue;
                    }
                    
                    // A duplicate extra is rejected.
                    if (cholo.cholo.Extras.Contains(extrasType))
                        continue;
                
                    cholo.cholo.Extras.Add(extrasType);

                    // Only a fish material is consumed. For other extras the material entity stays
                    // in the pool.
                    if (extrasType == ExtrasType.Fish)
                    {
                        _pool.DestroyEntity(material);    
                    }
                }
                else
                {
                    continue;
                }
            
                cholo.TriggerComponentReplacement(GameplayComponentIds.Cholo);    
            }

            // Destroying every event here means a rejected drop is not retried.
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);    
            }
        }
    }
}
