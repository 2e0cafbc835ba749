using Entitas;
using Dralerio.Component.View;
using UnityEngine;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 23 holds the prefab reference; check hasInstantiable first.
        /// </summary>
        public InstantiableComponent instantiable { get { return (InstantiableComponent)GetComponent(23); } }
        public bool hasInstantiable { get { return HasComponent(23); } }

        /// <summary>
        /// The prefab is stored by reference; nothing is instantiated here.
        /// </summary>
        public Entity AddInstantiable(GameObject newPrefab) {
            var Comp = this.CreateComponent<InstantiableComponent>(23);
            Comp.Prefab = newPrefab;
            return AddComponent(23, Comp);
        }

        /// <summary>
        /// Replacing pools the old component with its prefab reference still set.
        /// </summary>
        public Entity ReplaceInstantiable(GameObject newPrefab) {
            var Comp = this.CreateComponent<InstantiableComponent>(23);
            Comp.Prefab = newPrefab;
            ReplaceComponent(23, Comp);
            return this;
        }

        public Entity RemoveInstantiable() {
            return RemoveComponent(23);
        }
    }
}
