/*
 * Gameplay-pool components that link entities to spots: a spot's id, index and type, whether a
 * spot is occupied and by which entity, and the spot a placeable entity is on.
 */
using Entitas;
using Entitas.CodeGenerator;
using System;

namespace Dralerio.Component.Placement
{
    [Pool("Gameplay")]
    public class SpotComponent : IComponent
    {
        public string Id;

        public int Index;

        public SpotType Type;
    }

    [Pool("Gameplay")]
    public class OccupableComponent : IComponent
    {
        public bool IsOccupied;

        public Entity OccupingEntity;
    }

    [Pool("Gameplay")]
    public class PlaceableComponent : IComponent
    {
        public Entity Spot;
    }
}
