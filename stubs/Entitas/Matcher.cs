// Stand-in for the Entitas framework: matchers, triggers and group event types.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    public interface IMatcher
    {
        /// <summary>Every component index the matcher looks at; the pool routes changes of these to its group.</summary>
        int[] indices { get; }

        bool Matches(Entity entity);
    }

    public interface IAllOfMatcher : IMatcher
    {
    }

    public interface IAnyOfMatcher : IMatcher
    {
    }

    /// <summary>
    /// Matches entities that have all of one index set and, if set, any of another. Two matchers
    /// with the same sets are equal, so pools share one group for them.
    /// </summary>
    public class Matcher : IAllOfMatcher, IAnyOfMatcher
    {
        /// <summary>The pool's names by index, set by the generated matchers.</summary>
        public string[] componentNames;

        readonly int[] _allOfIndices;
        readonly int[] _anyOfIndices;
        readonly int[] _indices;
        readonly int _hash;

        Matcher(int[] allOfIndices, int[] anyOfIndices)
        {
            _allOfIndices = allOfIndices;
            _anyOfIndices = anyOfIndices;
            var all = new SortedSet<int>();
            if (allOfIndices != null)
            {
                all.UnionWith(allOfIndices);
            }
            if (anyOfIndices != null)
            {
                all.UnionWith(anyOfIndices);
            }
            _indices = new int[all.Count];
            all.CopyTo(_indices);
            _hash = HashOf(allOfIndices, 17) * 31 + HashOf(anyOfIndices, 23);
        }

        public int[] indices
        {
            get { return _indices; }
        }

        public static IAllOfMatcher AllOf(params int[] indices)
        {
            return new Matcher(Distinct(indices), null);
        }

        /// <summary>Each argument must be a single-index matcher such as GameplayMatcher.View.</summary>
        public static IAllOfMatcher AllOf(params IMatcher[] matchers)
        {
            return new Matcher(Merge(matchers), null);
        }

        /// <summary>With no arguments the matcher matches nothing.</summary>
        public static IAnyOfMatcher AnyOf(params IMatcher[] matchers)
        {
            return new Matcher(null, Merge(matchers));
        }

        public bool Matches(Entity entity)
        {
            return (_allOfIndices == null || entity.HasComponents(_allOfIndices))
                && (_anyOfIndices == null || entity.HasAnyComponent(_anyOfIndices));
        }

        public override bool Equals(object obj)
        {
            return obj is Matcher other
                && other._hash == _hash
                && SameIndices(other._allOfIndices, _allOfIndices)
                && SameIndices(other._anyOfIndices, _anyOfIndices);
        }

        public override int GetHashCode()
        {
            return _hash;
        }

        static int[] Distinct(int[] indices)
        {
            var set = new SortedSet<int>(indices);
            var result = new int[set.Count];
            set.CopyTo(result);
            return result;
        }

        static int[] Merge(IMatcher[] matchers)
        {
            var merged = new List<int>();
            foreach (var matcher in matchers)
            {
                if (matcher.indices.Length != 1)
                {
                    throw new ArgumentException("Only single-index matchers can be combined, got " +
                        matcher.indices.Length + " indices.");
                }
                merged.Add(matcher.indices[0]);
            }
            return Distinct(merged.ToArray());
        }

        static bool SameIndices(int[] a, int[] b)
        {
            return a == null || b == null ? a == b : a.SequenceEqual(b);
        }

        static int HashOf(int[] indices, int seed)
        {
            if (indices == null)
            {
                return seed;
            }
            var hash = seed + indices.Length;
            foreach (var index in indices)
            {
                hash = hash * 31 + index;
            }
            return hash;
        }
    }

    public enum GroupEventType
    {
        OnEntityAdded,
        OnEntityRemoved
    }

    /// <summary>What a reactive system waits for: an event of the group of a matcher.</summary>
    public struct TriggerOnEvent
    {
        public readonly IMatcher trigger;
        public readonly GroupEventType eventType;

        public TriggerOnEvent(IMatcher trigger, GroupEventType eventType)
        {
            this.trigger = trigger;
            this.eventType = eventType;
        }
    }

    public static class TriggerOnEventMatcherExtension
    {
        public static TriggerOnEvent OnEntityAdded(this IMatcher matcher)
        {
            return new TriggerOnEvent(matcher, GroupEventType.OnEntityAdded);
        }
    }
}
