/*
 * Applies CompletePizzaEvent entities, each of which pairs a pizza with a dropped entity. A cooked
 * pizza material, one that carries its own Pizza component, gives its type and extras to an empty
 * target. Raw extras can be added only to an uncooked pizza that already has a type. An accepted
 * step triggers the Pizza replacement, and all event entities are destroyed at the end.
 */
using System.Collections.Generic;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Event.Material;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.Material
{
    public class PizzaPreparationSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = GameplayMatcher.CompletePizzaEvent.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                var evt = entity.completePizzaEvent;
                var pizza = evt.PizzaEntity;
                var material = evt.MaterialEntity;
                
                var pizzaCom = pizza.pizza;
                // The pizza material must be Cooked and the target must still have type None. The
                // material is then destroyed.
                if (material.hasPizza)
                {
                    if (!material.hasCookable || material.cookable.Stage != CookingStage.Cooked)
                        continue;

                    if (pizzaCom.Type != PizzaType.None)
                        continue;

                    var matPizza = material.pizza;
                    pizzaCom.Cooked = true;
                    pizzaCom.Type = matPizza.Type;
                    // The extras are copied into a new set so the target doesn't share a set with
                    // the destroyed material.
                    pizzaCom.Extras = new HashSet<ExtrasType>(matPizza.Extras);
                    _pool.DestroyEntity(material);
                }
                else if(material.hasMaterial)
                {
                    if (material.material.Type == MaterialType.Extras)
                    {
                        // Extras are accepted only after a type is set and before the pizza is
                        // cooked.
                        if(pizzaCom.Cooked || pizzaCom.Type == PizzaType.None)
                            continue;
                        
                        var extrasType = (ExtrasType) material.material.ExactType;
                        // A duplicate extra is rejected. An accepted extras material is not
                        // destroyed here.
                        if(pizzaCom.Extras.Contains(extrasType))
                            continue;
                        
                        pizzaCom.Extras.Add(extrasType);
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
                
                // Reached only by accepted steps; every rejection path uses continue.
                pizza.TriggerComponentReplacement(GameplayComponentIds.Pizza);
            }

            // Every event is consumed, accepted or rejected.
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);    
            }
        }
    }
}
