using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 43 holds the spawner; check hasSpawner first.
        /// </summary>
        public SpawnerComponent spawner { get { return (SpawnerComponent)GetComponent(43); } }
        public bool hasSpawner { get { return HasComponent(43); } }

        /// <summary>
        /// TargetSpotType is assigned explicitly to clear any pooled value.
        /// </summary>
        public Entity AddSpawner(SpotType newTargetSpotType) {
            var Comp = this.CreateComponent<SpawnerComponent>(43);
            Comp.TargetSpotType = newTargetSpotType;
            return AddComponent(43, Comp);
        }

        /// <summary>
        /// The old spawner is pooled after listeners see the change.
        /// </summary>
        public Entity ReplaceSpawner(SpotType newTargetSpotType) {
            var Comp = this.CreateComponent<SpawnerComponent>(43);
            Comp.TargetSpotType = newTargetSpotType;
            ReplaceComponent(43, Comp);
            return this;
        }

        public Entity RemoveSpawner() {
            return RemoveComponent(43);
        }
    }
}
