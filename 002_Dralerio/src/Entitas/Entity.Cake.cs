/*
 * Gives Entity typed access to CakeComponent in the GameplayComponentIds slot, setting the base
 * and cooked flags, cake type, dressing and fruit set in one call.
 */
using Entitas;
using Dralerio.Component.Material.Compound;
using System.Collections.Generic;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Throws when the entity has no CakeComponent, so test hasCake first.
        /// </summary>
        public CakeComponent cake { get { return (CakeComponent)GetComponent(GameplayComponentIds.Cake); } }
        public bool hasCake { get { return HasComponent(GameplayComponentIds.Cake); } }

        /// <summary>
        /// Fruits keeps the caller's HashSet by reference, so later edits to that set change the
        /// component without any replace taking place; pass a fresh set per cake.
        /// </summary>
        public Entity AddCake(bool newHasBase, bool newCooked, CakeType newType, DressingType newDressing, HashSet<FruitType> newFruits) {
            var Comp = this.CreateComponent<CakeComponent>(GameplayComponentIds.Cake);
            Comp.HasBase = newHasBase;
            Comp.Cooked = newCooked;
            Comp.Type = newType;
            Comp.Dressing = newDressing;
            Comp.Fruits = newFruits;
            return AddComponent(GameplayComponentIds.Cake, Comp);
        }

        /// <summary>
        /// Builds a whole new instance rather than editing the old one, so every field must be
        /// passed again, even those that stay the same.
        /// </summary>
        public Entity ReplaceCake(bool newHasBase, bool newCooked, CakeType newType, DressingType newDressing, HashSet<FruitType> newFruits) {
            var Comp = this.CreateComponent<CakeComponent>(GameplayComponentIds.Cake);
            Comp.HasBase = newHasBase;
            Comp.Cooked = newCooked;
            Comp.Type = newType;
            Comp.Dressing = newDressing;
            Comp.Fruits = newFruits;
            ReplaceComponent(GameplayComponentIds.Cake, Comp);
            return this;
        }

        /// <summary>
        /// Throws when no CakeComponent is present.
        /// </summary>
        public Entity RemoveCake() {
            return RemoveComponent(GameplayComponentIds.Cake);
        }
    }
}
