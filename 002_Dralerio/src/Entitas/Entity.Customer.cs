/*
 * Gives an entity typed access to its customer component, which pairs the customer's game data
 * with its current state, mood, time spent in that state, a cached spot index and links to its
 * order and order-spot entities. Add and Replace both fill a fresh component with all seven values
 * and store it under the gameplay Customer index, while Remove clears that index.
 */
using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Casts whatever is stored at the Customer index, so test hasCustomer first when the
        /// component may be missing.
        /// </summary>
        public CustomerComponent customer { get { return (CustomerComponent)GetComponent(GameplayComponentIds.Customer); } }
        public bool hasCustomer { get { return HasComponent(GameplayComponentIds.Customer); } }

        public Entity AddCustomer(Dralerio.Component.GameData.Customer newData, CustomerState newState, CustomerMood newMood, float newStateElapsed, int newCachedSpotIndex, Entity newOrder, Entity newOrderSpot) {
            var Comp = this.CreateComponent<CustomerComponent>(GameplayComponentIds.Customer);
            Comp.Data = newData;
            Comp.State = newState;
            Comp.Mood = newMood;
            Comp.StateElapsed = newStateElapsed;
            Comp.CachedSpotIndex = newCachedSpotIndex;
            Comp.Order = newOrder;
            Comp.OrderSpot = newOrderSpot;
            return AddComponent(GameplayComponentIds.Customer, Comp);
        }

        /// <summary>
        /// Unlike AddCustomer, which passes on AddComponent's result, this ignores
        /// ReplaceComponent's return value and hands back the same entity for chaining.
        /// </summary>
        public Entity ReplaceCustomer(Dralerio.Component.GameData.Customer newData, CustomerState newState, CustomerMood newMood, float newStateElapsed, int newCachedSpotIndex, Entity newOrder, Entity newOrderSpot) {
            var Comp = this.CreateComponent<CustomerComponent>(GameplayComponentIds.Customer);
            Comp.Data = newData;
            Comp.State = newState;
            Comp.Mood = newMood;
            Comp.StateElapsed = newStateElapsed;
            Comp.CachedSpotIndex = newCachedSpotIndex;
            Comp.Order = newOrder;
            Comp.OrderSpot = newOrderSpot;
            ReplaceComponent(GameplayComponentIds.Customer, Comp);
            return this;
        }

        public Entity RemoveCustomer() {
            return RemoveComponent(GameplayComponentIds.Customer);
        }
    }
}
