// Stand-in for the Entitas framework: EntityCollector, which gathers the entities of group events until cleared.
using System.Collections.Generic;

namespace Entitas
{
    /// <summary>
    /// Collects from construction on. Each entity is held once however often its groups fire;
    /// destroyed entities stay collected (with isEnabled false) until the owner clears them.
    /// </summary>
    public class EntityCollector
    {
        readonly HashSet<Entity> _collectedEntities = new HashSet<Entity>();
        readonly Group[] _groups;
        readonly GroupEventType[] _eventTypes;
        readonly Group.GroupChanged _addEntity;

        public EntityCollector(Group group, GroupEventType eventType)
            : this(new[] { group }, new[] { eventType })
        {
        }

        public EntityCollector(Group[] groups, GroupEventType[] eventTypes)
        {
            _groups = groups;
            _eventTypes = eventTypes;
            _addEntity = AddEntity;
            for (int i = 0; i < _groups.Length; i++)
            {
                if (_eventTypes[i] == GroupEventType.OnEntityAdded)
                {
                    _groups[i].OnEntityAdded += _addEntity;
                }
                else
                {
                    _groups[i].OnEntityRemoved += _addEntity;
                }
            }
        }

        public HashSet<Entity> collectedEntities
        {
            get { return _collectedEntities; }
        }

        /// <summary>Stops collecting and drops what was collected.</summary>
        public void Deactivate()
        {
            for (int i = 0; i < _groups.Length; i++)
            {
                _groups[i].OnEntityAdded -= _addEntity;
                _groups[i].OnEntityRemoved -= _addEntity;
            }
            ClearCollectedEntities();
        }

        public void ClearCollectedEntities()
        {
            _collectedEntities.Clear();
        }

        void AddEntity(Group group, Entity entity, int index, IComponent component)
        {
            _collectedEntities.Add(entity);
        }
    }
}
