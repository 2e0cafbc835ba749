using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 27 holds the material; a missing component throws on get.
        /// </summary>
        public MaterialComponent material { get { return (MaterialComponent)GetComponent(27); } }
        public bool hasMaterial { get { return HasComponent(27); } }

        /// <summary>
        /// ExactType is a raw int stored as given.
        /// </summary>
        public Entity AddMaterial(MaterialType newType, int newExactType) {
            var Comp = this.CreateComponent<MaterialComponent>(27);
            Comp.Type = newType;
            Comp.ExactType = newExactType;
            return AddComponent(27, Comp);
        }

        /// <summary>
        /// Replacing pushes the old material to the pool; keeping a reference to it is unreliable
        /// after this call.
        /// </summary>
        public Entity ReplaceMaterial(MaterialType newType, int newExactType) {
            var Comp = this.CreateComponent<MaterialComponent>(27);
            Comp.Type = newType;
            Comp.ExactType = newExactType;
            ReplaceComponent(27, Comp);
            return this;
        }

        public Entity RemoveMaterial() {
            return RemoveComponent(27);
        }
    }
}
