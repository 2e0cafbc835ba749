// Stand-in for the Entitas framework: the code-generator attributes the components carry (nothing reads them at run time).
using System;

namespace Entitas.CodeGenerator
{
    /// <summary>Names the pool a component belongs to. Unsealed: the game derives its own pool attributes.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = true)]
    public class PoolAttribute : Attribute
    {
        public readonly string poolName;

        public PoolAttribute(string poolName)
        {
            this.poolName = poolName;
        }
    }

    /// <summary>Marks a component that at most one entity of its pool holds.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class SingleEntityAttribute : Attribute
    {
    }
}
