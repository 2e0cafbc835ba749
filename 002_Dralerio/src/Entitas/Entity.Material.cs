/*
 * Attaches a material description to a Gameplay entity under GameplayComponentIds.Material, made
 * of a MaterialType and an int ExactType. Callers can read, test, set or drop it, and setting
 * always goes through a new component that is filled before it is handed to the entity.
 */
using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public MaterialComponent material { get { return (MaterialComponent)GetComponent(GameplayComponentIds.Material); } }
        public bool hasMaterial { get { return HasComponent(GameplayComponentIds.Material); } }

        /// <summary>
        /// ExactType is a plain int stored beside Type, and nothing here checks that it fits the
        /// given MaterialType.
        /// </summary>
        public Entity AddMaterial(MaterialType newType, int newExactType) {
            var Comp = this.CreateComponent<MaterialComponent>(GameplayComponentIds.Material);
            Comp.Type = newType;
            Comp.ExactType = newExactType;
            return AddComponent(GameplayComponentIds.Material, Comp);
        }

        public Entity ReplaceMaterial(MaterialType newType, int newExactType) {
            var Comp = this.CreateComponent<MaterialComponent>(GameplayComponentIds.Material);
            Comp.Type = newType;
            Comp.ExactType = newExactType;
            ReplaceComponent(GameplayComponentIds.Material, Comp);
            return this;
        }

        public Entity RemoveMaterial() {
            return RemoveComponent(GameplayComponentIds.Material);
        }
    }
}
