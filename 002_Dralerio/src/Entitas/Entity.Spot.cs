/*
 * Gameplay accessors for SpotComponent, which holds a spot's string Id, int Index and SpotType.
 * spot casts the stored component, hasSpot tests for it, and Add, Replace and Remove go through
 * GameplayComponentIds.Spot.
 */
using Entitas;
using Dralerio.Component.Placement;

namespace Entitas {
    public partial class Entity {
        public SpotComponent spot { get { return (SpotComponent)GetComponent(GameplayComponentIds.Spot); } }
        public bool hasSpot { get { return HasComponent(GameplayComponentIds.Spot); } }

        public Entity AddSpot(string newId, int newIndex, SpotType newType) {
            var Comp = this.CreateComponent<SpotComponent>(GameplayComponentIds.Spot);
            // No field is checked here: a null or repeated Id and a negative Index are stored
            // exactly as given.
            Comp.Id = newId;
            Comp.Index = newIndex;
            Comp.Type = newType;
            return AddComponent(GameplayComponentIds.Spot, Comp);
        }

        public Entity ReplaceSpot(string newId, int newIndex, SpotType newType) {
            var Comp = this.CreateComponent<SpotComponent>(GameplayComponentIds.Spot);
            Comp.Id = newId;
            Comp.Index = newIndex;
            Comp.Type = newType;
            ReplaceComponent(GameplayComponentIds.Spot, Comp);
            return this;
        }

        public Entity RemoveSpot() {
            return RemoveComponent(GameplayComponentIds.Spot);
        }
    }
}
