/*
 * Applies CompleteSandwichEvent entities to the sandwich each one names. A sandwich takes one
 * meal, any number of distinct extras and one sauce. Unlike the other preparation systems, a
 * material type matching none of these still reaches the Sandwich replacement. After the loop,
 * every event entity is destroyed.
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
    public class SandwichPreparationSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = GameplayMatcher.CompleteSandwichEvent.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                var evt = entity.completeSandwichEvent;
                var sandwich = evt.SandwichEntity;
                var material = evt.MaterialEntity;
                
                // A dropped entity without a Material component changes nothing.
                if(!material.hasMaterial)
                    continue;
            
                if (material.material.Type == MaterialType.Meal)
                {
                    // Only the first meal is accepted.
                    if (sandwich.sandwich.Meal != MealType.None)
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
                    sandwich.sandwich.Meal = mealType;
            
                    // Only meal materials are consumed. Extras and sauce materials stay in the
                    // pool.
                    _pool.DestroyEntity(material);
                }
                else if (material.material.Type == MaterialType.Extras)
                {
                    var extrasType = (ExtrasType) material.material.ExactType;
                    
                    // A duplicate extra is rejected.
                    if (sandwich.sandwich.Extras.Contains(extrasType))
                        continue;
                
                    sandwich.sandwich.Extras.Add(extrasType);
                }
                else if (material.material.Type == MaterialType.Sauce)
                {
                    // Only one sauce is accepted.
                    if (sandwich.sandwich.Sauce != SauceType.None)
                        continue;
                    
                    var sauceType = (SauceType) material.material.ExactType;
                    sandwich.sandwich.Sauce = sauceType;
                }
            
                // Reached by accepted steps and by material types that match no branch.
                sandwich.TriggerComponentReplacement(GameplayComponentIds.Sandwich);    
            }

            // Every event is consumed, accepted or rejected.
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);    
            }
        }
    }
}
