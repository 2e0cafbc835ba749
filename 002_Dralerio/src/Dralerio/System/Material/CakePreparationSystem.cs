/*
 * Applies CompleteCakeEvent entities, each of which pairs a cake with a material dropped on it.
 * Each step is checked against the cake's current state, and a rejected step leaves the cake
 * unchanged. An accepted step mutates the cake component in place and then triggers its
 * replacement so listeners see the change. Once all events are handled, every event entity is
 * destroyed, whether it was accepted or not.
 */
using System;
using Entitas;
using Dralerio.Component.Cooking;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using Dralerio.Event.Material;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Utilities;
using Dralerio.Component.PlayerData;
using Dralerio.Component.GameData;
using DoozyUI;
using RTLTMPro;
using System.Collections.Generic;
using System.Linq;

namespace Dralerio.System.Material
{
    public class CakePreparationSystem : ISetPool, IReactiveSystem
    {
        private Pool _pool;

        public TriggerOnEvent trigger { get; private set; }

        public void SetPool(Pool pool)
        {
            _pool = pool;
            trigger = GameplayMatcher.CompleteCakeEvent.OnEntityAdded();
        }

        public void Execute(List<Entity> entities)
        {
            foreach (var entity in entities)
            {
                var evt = entity.completeCakeEvent;
                var cake = evt.CakeEntity;
                var material = evt.MaterialEntity;
                
                var cakeCom = cake.cake;
                // A material that carries its own Cake component counts as a cooked cake body. It
                // is accepted only when it is Cooked and the target cake has no type yet. It then
                // supplies the type, the base and the cooked flag, and the material entity is
                // consumed.
                if (material.hasCake)
                {
                    if (!material.hasCookable || material.cookable.Stage != CookingStage.Cooked)
                        continue;
                    
                    var matCake = material.cake;

                    if (cakeCom.Type != CakeType.None)
                        continue;

                    cakeCom.Type = matCake.Type;
                    cakeCom.HasBase = true;
                    cakeCom.Cooked = true;
                    
                    _pool.DestroyEntity(material);
                }
                else if(material.hasMaterial)
                {
                    if (material.material.Type == MaterialType.CakeBase)
                    {
                        // A base needs a type that is already chosen and no existing base. The
                        // CakeGhaleb step must therefore come before CakeBase.
                        if (cakeCom.HasBase || cakeCom.Type == CakeType.None)
                            continue;
                        
                        // Materials in this branch and the following ones are not destroyed here;
                        // only the cake component changes.
                        cakeCom.HasBase = true;
                    }
                    else if (material.material.Type == MaterialType.CakeGhaleb)
                    {
                        if (cakeCom.Type != CakeType.None)
                            continue;
                        
                        // ExactType holds the CakeType value for a CakeGhaleb material.
                        var cakeType = (CakeType) material.material.ExactType;
                        cakeCom.Type = cakeType;
                    }
                    else if(material.material.Type == MaterialType.Dressing)
                    {
                        // Only one dressing is allowed, and only on a cake that is already cooked.
                        if(!cakeCom.Cooked || cakeCom.Dressing != DressingType.None)
                            continue;
                        
                        var dressingType = (DressingType) material.material.ExactType;
                        cakeCom.Dressing = dressingType;
                    }
                    else if (material.material.Type == MaterialType.Fruit)
                    {
                        if(!cakeCom.Cooked)
                            continue;

                        // A cupcake takes at most one fruit. Other cake types take any number of
                        // distinct fruits, and a duplicate fruit is rejected.
                        if (cakeCom.Type == CakeType.Cupcake && cakeCom.Fruits.Count > 0)
                            continue;
                        
                        var fruitType = (FruitType) material.material.ExactType;
                        if(cakeCom.Fruits.Contains(fruitType))
                            continue;
                        
                        cakeCom.Fruits.Add(fruitType);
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

                // Reached only when a step was accepted; every rejection path uses continue before
                // this point.
                cake.TriggerComponentReplacement(GameplayComponentIds.Cake);
            }

            // Every event is consumed here, so a rejected drop is not retried on a later run.
            foreach (var entity in entities)
            {
                _pool.DestroyEntity(entity);    
            }
        }
    }
}
