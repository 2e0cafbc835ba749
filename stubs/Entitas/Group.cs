// Stand-in for the Entitas framework: Group, the live set of a pool's entities that match one matcher.
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    /// <summary>
    /// Kept up to date by its pool. The pool first updates every group a change concerns, then
    /// fires their events, so a handler sees all groups in their new state.
    /// </summary>
    public class Group
    {
        public delegate void GroupChanged(Group group, Entity entity, int index, IComponent component);

        public event GroupChanged OnEntityAdded;
        public event GroupChanged OnEntityRemoved;

        readonly IMatcher _matcher;
        readonly HashSet<Entity> _entities = new HashSet<Entity>();
        Entity[] _entitiesCache;

        public Group(IMatcher matcher)
        {
            _matcher = matcher;
        }

        public int count
        {
            get { return _entities.Count; }
        }

        public bool ContainsEntity(Entity entity)
        {
            return _entities.Contains(entity);
        }

        /// <summary>A snapshot: later changes to the group do not show in the returned array.</summary>
        public Entity[] GetEntities()
        {
            if (_entitiesCache == null)
            {
                _entitiesCache = new Entity[_entities.Count];
                _entities.CopyTo(_entitiesCache);
            }
            return _entitiesCache;
        }

        /// <summary>The only entity, or null for none; more than one throws.</summary>
        public Entity GetSingleEntity()
        {
            if (_entities.Count == 0)
            {
                return null;
            }
            if (_entities.Count > 1)
            {
                throw new EntitasException("The group of component(s) " + string.Join(",", _matcher.indices) +
                    " holds " + _entities.Count + " entities, not a single one.",
                    "Make sure only one entity holds a single-entity component.");
            }
            return _entities.First();
        }

        public EntityCollector CreateCollector(GroupEventType eventType = GroupEventType.OnEntityAdded)
        {
            return new EntityCollector(this, eventType);
        }

        /// <summary>Updates membership; returns +1 if the entity joined, -1 if it left, 0 otherwise.</summary>
        internal int HandleEntity(Entity entity)
        {
            if (_matcher.Matches(entity))
            {
                if (_entities.Add(entity))
                {
                    _entitiesCache = null;
                    return 1;
                }
            }
            else if (_entities.Remove(entity))
            {
                _entitiesCache = null;
                return -1;
            }
            return 0;
        }

        internal void FireChange(int change, Entity entity, int index, IComponent component)
        {
            (change > 0 ? OnEntityAdded : OnEntityRemoved)?.Invoke(this, entity, index, component);
        }

        /// <summary>
        /// A replaced component (also the same instance) of a member fires removed with the
        /// previous component, then added with the new one.
        /// </summary>
        internal void UpdateEntity(Entity entity, int index, IComponent previousComponent, IComponent newComponent)
        {
            if (!_entities.Contains(entity))
            {
                return;
            }
            OnEntityRemoved?.Invoke(this, entity, index, previousComponent);
            OnEntityAdded?.Invoke(this, entity, index, newComponent);
        }

        internal void RemoveAllEventHandlers()
        {
            OnEntityAdded = null;
            OnEntityRemoved = null;
        }
    }
}
