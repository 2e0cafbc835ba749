/*
 * Gameplay accessors for SpawnMaterialEvent, which carries a MaterialComponent and the SpotType it
 * targets. The getter casts the stored component, and Add, Replace and Remove use the index
 * GameplayComponentIds.SpawnMaterialEvent.
 */
using Entitas;
using Dralerio.Event.Material;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        public SpawnMaterialEvent spawnMaterialEvent { get { return (SpawnMaterialEvent)GetComponent(GameplayComponentIds.SpawnMaterialEvent); } }
        public bool hasSpawnMaterialEvent { get { return HasComponent(GameplayComponentIds.SpawnMaterialEvent); } }

        public Entity AddSpawnMaterialEvent(MaterialComponent newMaterial, SpotType newSpotType) {
            var Comp = this.CreateComponent<SpawnMaterialEvent>(GameplayComponentIds.SpawnMaterialEvent);
            // The MaterialComponent is stored by reference, so this event and anything else
            // holding that object share one instance. Editing it later changes the event's
            // material too.
            Comp.Material = newMaterial;
            Comp.SpotType = newSpotType;
            return AddComponent(GameplayComponentIds.SpawnMaterialEvent, Comp);
        }

        public Entity ReplaceSpawnMaterialEvent(MaterialComponent newMaterial, SpotType newSpotType) {
            var Comp = this.CreateComponent<SpawnMaterialEvent>(GameplayComponentIds.SpawnMaterialEvent);
            Comp.Material = newMaterial;
            Comp.SpotType = newSpotType;
            ReplaceComponent(GameplayComponentIds.SpawnMaterialEvent, Comp);
            return this;
        }

        public Entity RemoveSpawnMaterialEvent() {
            return RemoveComponent(GameplayComponentIds.SpawnMaterialEvent);
        }
    }
}
