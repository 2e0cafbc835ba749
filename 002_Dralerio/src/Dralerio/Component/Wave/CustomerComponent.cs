/*
 * Gameplay-pool component for one customer: its static data, its current state and mood, the time
 * spent in that state, a cached spot index, and links to its order entity and order spot entity.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Customer = Dralerio.Component.GameData.Customer;
using Order = Dralerio.Component.GameData.Order;

namespace Dralerio.Component.Wave
{
    [Pool("Gameplay")]
    public class CustomerComponent : IComponent
    {

        public Customer Data;
        public CustomerState State;
        public CustomerMood Mood;
        public float StateElapsed;

        public int CachedSpotIndex;
        public Entity Order;
        public Entity OrderSpot;

    }

}
