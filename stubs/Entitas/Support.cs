// Stand-in for the Entitas framework: pool metadata, list cache, name helper and the exceptions Entity throws.
using System;
using System.Collections.Generic;

namespace Entitas
{
    /// <summary>Names and types of a pool's components, by component index.</summary>
    public class PoolMetaData
    {
        public readonly string poolName;
        public readonly string[] componentNames;
        public readonly Type[] componentTypes;

        public PoolMetaData(string poolName, string[] componentNames, Type[] componentTypes)
        {
            this.poolName = poolName;
            this.componentNames = componentNames;
            this.componentTypes = componentTypes;
        }
    }

    /// <summary>
    /// Temporary lists for Entity's caches. Each call gets a fresh list, so nested or threaded use
    /// cannot share one; pushing a list back only empties it.
    /// </summary>
    public static class EntitasCache
    {
        public static List<IComponent> GetIComponentList()
        {
            return new List<IComponent>();
        }

        public static void PushIComponentList(List<IComponent> list)
        {
            list.Clear();
        }

        public static List<int> GetIntList()
        {
            return new List<int>();
        }

        public static void PushIntList(List<int> list)
        {
            list.Clear();
        }
    }

    public static class EntitasStringExtensions
    {
        const string ComponentSuffix = "Component";

        /// <summary>"PlayerComponent" gives "Player"; a name without the suffix is returned as it is.</summary>
        public static string RemoveComponentSuffix(this string type)
        {
            return type.EndsWith(ComponentSuffix, StringComparison.Ordinal)
                ? type.Substring(0, type.Length - ComponentSuffix.Length)
                : type;
        }
    }

    /// <summary>Base of the framework's exceptions: the message, then a hint on how to avoid it.</summary>
    public class EntitasException : Exception
    {
        public EntitasException(string message, string hint)
            : base(hint != null ? message + "\n" + hint : message)
        {
        }
    }

    public class EntityIsNotEnabledException : EntitasException
    {
        public EntityIsNotEnabledException(string message)
            : base(message + "\nThe entity is not enabled.", "A destroyed entity cannot be changed.")
        {
        }
    }

    public class EntityAlreadyHasComponentException : EntitasException
    {
        public EntityAlreadyHasComponentException(int index, string message, string hint)
            : base(message + "\nThe entity already has a component at index " + index + ".", hint)
        {
        }
    }

    public class EntityDoesNotHaveComponentException : EntitasException
    {
        public EntityDoesNotHaveComponentException(int index, string message, string hint)
            : base(message + "\nThe entity has no component at index " + index + ".", hint)
        {
        }
    }

    public class EntityIsAlreadyRetainedByOwnerException : EntitasException
    {
        public EntityIsAlreadyRetainedByOwnerException(Entity entity, object owner)
            : base("'" + owner + "' cannot retain " + entity + ": it already retains it.",
                "Release the entity before retaining it again.")
        {
        }
    }

    public class EntityIsNotRetainedByOwnerException : EntitasException
    {
        public EntityIsNotRetainedByOwnerException(Entity entity, object owner)
            : base("'" + owner + "' cannot release " + entity + ": it does not retain it.",
                "Only an owner that retained the entity can release it.")
        {
        }
    }
}
