// Stand-in for the Entitas framework: Pool, which creates and destroys entities and keeps their groups.
using System.Collections.Generic;

namespace Entitas
{
    public partial class Pool
    {
        readonly int _totalComponents;
        readonly Stack<IComponent>[] _componentPools;
        readonly PoolMetaData _metaData;
        readonly HashSet<Entity> _entities = new HashSet<Entity>();
        readonly Dictionary<IMatcher, Group> _groups = new Dictionary<IMatcher, Group>();
        readonly List<Group>[] _groupsForIndex;
        int _creationIndex;
        readonly int _startCreationIndex;

        readonly Entity.EntityChanged _addedOrRemoved;
        readonly Entity.ComponentReplaced _replaced;

        public Pool(int totalComponents, int startCreationIndex, PoolMetaData metaData)
        {
            _totalComponents = totalComponents;
            _startCreationIndex = startCreationIndex;
            _creationIndex = startCreationIndex;
            _metaData = metaData;
            _componentPools = new Stack<IComponent>[totalComponents];
            _groupsForIndex = new List<Group>[totalComponents];
            _addedOrRemoved = UpdateGroupsComponentAddedOrRemoved;
            _replaced = UpdateGroupsComponentReplaced;
        }

        public Entity CreateEntity()
        {
            var entity = new Entity(_totalComponents, _componentPools, _metaData);
            entity._creationIndex = _creationIndex++;
            entity.Retain(this);
            _entities.Add(entity);
            entity.OnComponentAdded += _addedOrRemoved;
            entity.OnComponentRemoved += _addedOrRemoved;
            entity.OnComponentReplaced += _replaced;
            return entity;
        }

        /// <summary>
        /// Disables the entity and removes its components (its groups fire removed with each removed
        /// component). The entity object is not reused; it stays disabled.
        /// </summary>
        public void DestroyEntity(Entity entity)
        {
            if (!_entities.Remove(entity))
            {
                throw new EntitasException("Cannot destroy " + entity + ": the pool does not contain it.",
                    "It may have been destroyed already.");
            }
            entity.destroy();
            entity.Release(this);
            entity.removeAllOnEntityReleasedHandlers();
        }

        /// <summary>One group per matcher value: equal matchers built anew get the same group.</summary>
        public Group GetGroup(IMatcher matcher)
        {
            Group group;
            if (_groups.TryGetValue(matcher, out group))
            {
                return group;
            }
            group = new Group(matcher);
            foreach (var entity in _entities)
            {
                group.HandleEntity(entity);
            }
            _groups.Add(matcher, group);
            foreach (var index in matcher.indices)
            {
                if (_groupsForIndex[index] == null)
                {
                    _groupsForIndex[index] = new List<Group>();
                }
                _groupsForIndex[index].Add(group);
            }
            return group;
        }

        /// <summary>
        /// Drops every group and its handlers, destroys all entities (no group sees it) and starts
        /// the creation index over, so the pool can serve the next level.
        /// </summary>
        public void Reset()
        {
            foreach (var group in _groups.Values)
            {
                group.RemoveAllEventHandlers();
            }
            _groups.Clear();
            for (int i = 0; i < _groupsForIndex.Length; i++)
            {
                _groupsForIndex[i] = null;
            }
            foreach (var entity in new List<Entity>(_entities))
            {
                DestroyEntity(entity);
            }
            _creationIndex = _startCreationIndex;
        }

        void UpdateGroupsComponentAddedOrRemoved(Entity entity, int index, IComponent component)
        {
            var groups = _groupsForIndex[index];
            if (groups == null)
            {
                return;
            }
            // Membership of every group first, events after, so handlers see consistent groups.
            List<KeyValuePair<Group, int>> changes = null;
            for (int i = 0; i < groups.Count; i++)
            {
                var change = groups[i].HandleEntity(entity);
                if (change != 0)
                {
                    if (changes == null)
                    {
                        changes = new List<KeyValuePair<Group, int>>();
                    }
                    changes.Add(new KeyValuePair<Group, int>(groups[i], change));
                }
            }
            if (changes == null)
            {
                return;
            }
            foreach (var change in changes)
            {
                change.Key.FireChange(change.Value, entity, index, component);
            }
        }

        void UpdateGroupsComponentReplaced(Entity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            var groups = _groupsForIndex[index];
            if (groups == null)
            {
                return;
            }
            // Handlers may create groups; a group made meanwhile already holds the entity as it is now.
            var count = groups.Count;
            for (int i = 0; i < count; i++)
            {
                groups[i].UpdateEntity(entity, index, previousComponent, newComponent);
            }
        }
    }

    public static class PoolExtension
    {
        public static Entity[] GetEntities(this Pool pool, IMatcher matcher)
        {
            return pool.GetGroup(matcher).GetEntities();
        }
    }
}
