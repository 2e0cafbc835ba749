// Stand-in for the Entitas framework: the blueprint types Entity.ApplyBlueprint reads.
namespace Entitas.Serialization.Blueprints
{
    /// <summary>A list of components to put on an entity.</summary>
    public class Blueprint
    {
        public ComponentBlueprint[] components;
    }

    /// <summary>One component of a blueprint, by component index.</summary>
    public class ComponentBlueprint
    {
        public int index;

        /// <summary>A fresh (or pooled) component of the type the entity's pool has at this index.</summary>
        public IComponent CreateComponent(Entity entity)
        {
            return entity.CreateComponent(index, entity.poolMetaData.componentTypes[index]);
        }
    }
}
