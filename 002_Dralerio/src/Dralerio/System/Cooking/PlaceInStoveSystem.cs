/*
 * Handles requests to put an item into a stove spot. Each PlaceInStoveEvent names a target and an
 * item; the request is dropped if the target has no Spot, is occupied, or the item has no
 * Placeable. An item not yet Cookable is made cookable only if it is an unbaked cake with a base
 * or an uncooked pizza with a type, and it then loses its Draggable and Droppable. Accepted items
 * get the target as their placeable spot.
 */
using Entitas;
using System.Collections.Generic;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.System.Wave;
using Dralerio.Utilities;

namespace Dralerio.System.Cooking
{
    public class PlaceInStoveSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = GameplayMatcher.PlaceInStoveEvent.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (Entity e in entities)
            {
                Entity stoveEntity = e.placeInStoveEvent.StoveEntity;
                Entity cookableEntity = e.placeInStoveEvent.CookableEntity;
                
                // target is not a spot, cancel
                if (!stoveEntity.hasSpot)
                {
                    continue;
                }

                // already occupied, cancel
                if (stoveEntity.hasOccupable && stoveEntity.occupable.IsOccupied)
                {
                    continue;
                }

                if (!cookableEntity.hasPlaceable)
                {
                    continue;
                }

                // not already cookalbe, some specific rule
                if (!cookableEntity.hasCookable)
                {
                    // Cakes and pizzas get Cookable at stage None with zero time; CookingSystem
                    // advances it only while the spot also has a Stove, which is not checked here,
                    // and gives back a Draggable once cooked or burnt.
                    if (cookableEntity.hasCake)
                    {
                        CakeComponent cake = cookableEntity.cake;
                        
                        // cooked cake or cake without base cannot be baked
                        if (cake.Cooked || !cake.HasBase)
                        {
                            continue;
                        }
                    
                        // add cookable
                        cookableEntity.AddCookable(CookingStage.None, 0);
                        
                        // remove draggable & droppable, cannot switch spot in stove
                        cookableEntity.RemoveDraggable();
                        // Both components are expected on the item, since Entitas Remove calls
                        // require the component to be present.
                        cookableEntity.RemoveDroppable();
                    }
                    else if (cookableEntity.hasPizza)
                    {
                        PizzaComponent pizza = cookableEntity.pizza;
                        
                        // no pizza type, cooked pizza
                        if (pizza.Cooked || pizza.Type == PizzaType.None)
                        {
                            continue;
                        }
                    
                        // add cookable
                        cookableEntity.AddCookable(CookingStage.None, 0);
                        
                        // remove draggable & droppable, cannot switch spot in stove
                        cookableEntity.RemoveDraggable();
                        cookableEntity.RemoveDroppable();
                    }
                    else
                    {
                        // Anything other than a cake or pizza must already be Cookable to be
                        // placed.
                        continue;
                    }
                }
                
                // add placeable
                cookableEntity.ReplacePlaceable(stoveEntity);
            }

            // Every event is destroyed, including skipped ones, so a rejected request is not
            // retried.
            foreach (Entity entity in entities)
            {
                _pool.DestroyEntity(entity);
            }
        }
    }
}
