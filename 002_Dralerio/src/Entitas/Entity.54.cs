using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 44 holds the event; check hasSpawnMaterialEvent first.
        /// </summary>
        public SpawnMaterialEvent spawnMaterialEvent { get { return (SpawnMaterialEvent)GetComponent(44); } }
        public bool hasSpawnMaterialEvent { get { return HasComponent(44); } }

        /// <summary>
        /// Material holds a MaterialComponent reference, so a pooled material reused elsewhere
        /// would change what this event describes.
        /// </summary>
        public Entity AddSpawnMaterialEvent(MaterialComponent newMaterial, SpotType newSpotType) {
            var Comp = this.CreateComponent<SpawnMaterialEvent>(44);
            Comp.Material = newMaterial;
            Comp.SpotType = newSpotType;
            return AddComponent(44, Comp);
        }

        /// <summary>
        /// The old event is pooled after listeners see the new one.
        /// </summary>
        public Entity ReplaceSpawnMaterialEvent(MaterialComponent newMaterial, SpotType newSpotType) {
            var Comp = this.CreateComponent<SpawnMaterialEvent>(44);
            Comp.Material = newMaterial;
            Comp.SpotType = newSpotType;
            ReplaceComponent(44, Comp);
            return this;
        }

        public Entity RemoveSpawnMaterialEvent() {
            return RemoveComponent(44);
        }
    }
}
