/*
 * Attaches an InstantiableComponent carrying a Unity GameObject prefab to an entity at the
 * gameplay Instantiable index. Add stores a new component, Replace swaps the prefab and returns
 * this entity, and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.View;
using UnityEngine;

namespace Entitas {
    public partial class Entity {
        public InstantiableComponent instantiable { get { return (InstantiableComponent)GetComponent(GameplayComponentIds.Instantiable); } }
        public bool hasInstantiable { get { return HasComponent(GameplayComponentIds.Instantiable); } }

        public Entity AddInstantiable(GameObject newPrefab) {
            var Comp = this.CreateComponent<InstantiableComponent>(GameplayComponentIds.Instantiable);
            // Only the prefab reference is stored; nothing is instantiated by this method.
            Comp.Prefab = newPrefab;
            return AddComponent(GameplayComponentIds.Instantiable, Comp);
        }

        public Entity ReplaceInstantiable(GameObject newPrefab) {
            var Comp = this.CreateComponent<InstantiableComponent>(GameplayComponentIds.Instantiable);
            Comp.Prefab = newPrefab;
            ReplaceComponent(GameplayComponentIds.Instantiable, Comp);
            return this;
        }

        public Entity RemoveInstantiable() {
            return RemoveComponent(GameplayComponentIds.Instantiable);
        }
    }
}
