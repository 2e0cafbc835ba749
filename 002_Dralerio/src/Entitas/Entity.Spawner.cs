/*
 * Gameplay accessors for SpawnerComponent, which holds one SpotType naming the kind of spot it
 * targets. spawner reads it, hasSpawner tests for it, and Add, Replace and Remove work through
 * GameplayComponentIds.Spawner.
 */
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        public SpawnerComponent spawner { get { return (SpawnerComponent)GetComponent(GameplayComponentIds.Spawner); } }
        public bool hasSpawner { get { return HasComponent(GameplayComponentIds.Spawner); } }

        public Entity AddSpawner(SpotType newTargetSpotType) {
            var Comp = this.CreateComponent<SpawnerComponent>(GameplayComponentIds.Spawner);
            Comp.TargetSpotType = newTargetSpotType;
            return AddComponent(GameplayComponentIds.Spawner, Comp);
        }

        public Entity ReplaceSpawner(SpotType newTargetSpotType) {
            var Comp = this.CreateComponent<SpawnerComponent>(GameplayComponentIds.Spawner);
            Comp.TargetSpotType = newTargetSpotType;
            // Returns this so the call chains the same way AddSpawner does, which returns whatever
            // AddComponent gives.
            ReplaceComponent(GameplayComponentIds.Spawner, Comp);
            return this;
        }

        public Entity RemoveSpawner() {
            return RemoveComponent(GameplayComponentIds.Spawner);
        }
    }
}
