using System;
using System.Collections.Generic;
using Entitas.Serialization.Blueprints;
using System.Text;
namespace Entitas {

    /// <summary>
    /// A entity is just an id which is associated with components.
    /// You can add, replace or remove components by calling the respective entity method.
    /// You have to ask the entity if it HasComponent(index) before accessing it, otherwise it will fail.
    /// Entity has getters for every added Component (e.g. entity.velocity for an added VelocityComponent).
    /// Read Entitas introduction for further details.
    /// </summary>
    public partial class Entity {

        /// <summary>
        /// Fired after the slot holds the new component, so handlers reading the entity see the
        /// replacement, not the previous one.
        /// </summary>
        public delegate void ComponentReplaced(Entity entity, int index, IComponent previousComponent, IComponent newComponent);
        public delegate void EntityChanged(Entity entity, int index, IComponent component);
        public delegate void EntityReleased(Entity entity);

        /// <summary>
        /// Fixed at construction; it is the length of the component array and bounds every valid
        /// index.
        /// </summary>
        public int totalComponents { get { return _totalComponents; } }
        readonly int _totalComponents;

        /// <summary>
        /// Starts at zero here and is only written from inside the assembly; ToString prints it as
        /// the entity number.
        /// </summary>
        public int creationIndex { get { return _creationIndex; } }
        internal int _creationIndex;

        /// <summary>
        /// Cleared only by destroy; while false, every add, replace and remove throws.
        /// </summary>
        public bool isEnabled { get { return _isEnabled; } }
        internal bool _isEnabled = true;

        public event EntityChanged OnComponentAdded;
        public event EntityChanged OnComponentRemoved;
        public event ComponentReplaced OnComponentReplaced;
        public event EntityReleased OnEntityReleased;

        readonly IComponent[] _components;

        /// <summary>
        /// Shared per index rather than per entity, so a component pushed here on removal can be
        /// popped by another entity's CreateComponent.
        /// </summary>
        public Stack<IComponent>[] componentPools { get { return _componentPools; } }
        readonly Stack<IComponent>[] _componentPools;

        public PoolMetaData poolMetaData { get { return _poolMetaData; } }
        readonly PoolMetaData _poolMetaData;

        /// <summary>
        /// A set, so one owner counts once; Retain throws on a second add from the same owner.
        /// </summary>
        public readonly HashSet<object> owners = new HashSet<object>();

        /// <summary>
        /// These caches are rebuilt lazily and set to null whenever the set of components or owners
        /// changes.
        /// </summary>
        IComponent[] _componentsCache;
        int[] _componentIndicesCache;
        string _toStringCache;

        /// <summary>
        /// With no metadata, component names fall back to the index as text, e.g. "0" to "47" for
        /// 48 components, so exception messages still name the slot.
        /// </summary>
        public Entity(int totalComponents, Stack<IComponent>[] componentPools, PoolMetaData poolMetaData = null) {
            _totalComponents = totalComponents;
            _components = new IComponent[totalComponents];
            _componentPools = componentPools;
            if (poolMetaData != null) {
                _poolMetaData = poolMetaData;
            } else {
                var componentNames = new string[totalComponents];
                for (int i = 0; i < componentNames.Length; i++) {
                    componentNames[i] = i.ToString();
                }
                _poolMetaData = new PoolMetaData("No Pool", componentNames, null);
            }
        }

        /// <summary>
        /// Adds a component at the index. You can only have one component at an index.
        /// You should check if the entity already has the component before adding it.
        /// Use entity.ReplaceComponent() if you don't want to check it.
        /// Throws an exception if the entity is not enabled.
        /// </summary>
        public Entity AddComponent(int index, IComponent component) {
            // The disabled check comes first, so a destroyed entity throws even when the slot is
            // empty.
            if (!_isEnabled) {
                throw new EntityIsNotEnabledException("Cannot add component '" +
                _poolMetaData.componentNames[index] +
                "' to " + this + "!"
                );
            }

            // Add never overwrites; an occupied slot throws, and ReplaceComponent is the path that
            // swaps.
            if (HasComponent(index)) {
                throw new EntityAlreadyHasComponentException(
                    index,
                    "Cannot add component '" +
                    _poolMetaData.componentNames[index] +
                    "' to " + this + "!",
                    "You should check if an entity already has the component " +
                    "before adding it or use entity.ReplaceComponent()."
                );
            }

            // Listeners run after the slot and caches are updated, so a handler that queries the
            // entity sees the new state.
            _components[index] = component;

            // All three caches change on an add, because the component list, the index list and
            // the string each include the new type.
            _componentsCache = null;
            _componentIndicesCache = null;
            _toStringCache = null;

            if (OnComponentAdded != null) {
                OnComponentAdded(this, index, component);
            }

            return this;
        }

        /// <summary>
        /// Removes a component at the specified index.
        /// You should check if the entity has the component before removing it.
        /// Throws an exception if the entity is not enabled or doesn't have a component at index.
        /// </summary>
        public Entity RemoveComponent(int index) {
            if (!_isEnabled) {
                throw new EntityIsNotEnabledException("Cannot remove component '" +
                _poolMetaData.componentNames[index] +
                "' from " + this + "!"
                );
            }

            // Removal routes through replaceComponent with null, so the removed instance lands in
            // the component pool.
            if (!HasComponent(index)) {
                throw new EntityDoesNotHaveComponentException(
                    index,
                    "Cannot remove component '" +
                    _poolMetaData.componentNames[index] +
                    "' from " + this + "!",
                    "You should check if an entity has the component" +
                    "before removing it."
                );
            }

            replaceComponent(index, null);

            return this;
        }

        /// <summary>
        /// Replaces an existing component at the specified index.
        /// If the entity does not have a component at that index, it will add the component.
        /// Throws an exception if the entity is not enabled.
        /// </summary>
        public Entity ReplaceComponent(int index, IComponent component) {
            if (!_isEnabled) {
                throw new EntityIsNotEnabledException("Cannot replace component '" +
                _poolMetaData.componentNames[index] +
                "' on " + this + "!"
                );
            }

            // A null replacement on an empty slot does nothing and raises no event, instead of
            // throwing like RemoveComponent.
            if (HasComponent(index)) {
                replaceComponent(index, component);
            } else if (component != null) {
                AddComponent(index, component);
            }

            return this;
        }

        /// <summary>
        /// Shared by replace and remove; null means remove. The previous instance is always pushed
        /// to the pool after listeners run, so handlers may still read it during the event.
        /// </summary>
        void replaceComponent(int index, IComponent replacement) {
            var previousComponent = _components[index];
            // Replacing a component with the same instance skips the pool push but still raises
            // OnComponentReplaced, so systems can react to in-place edits.
            if (replacement != previousComponent) {
                _components[index] = replacement;

                // A replacement keeps the same index set and type name, so only the component
                // array cache is dropped; a removal also drops the index and string caches.
                _componentsCache = null;
                if (replacement != null) {
                    if (OnComponentReplaced != null) {
                        OnComponentReplaced(this, index, previousComponent, replacement);
                    }
                } else {
                    _componentIndicesCache = null;
                    _toStringCache = null;
                    if (OnComponentRemoved != null) {
                        OnComponentRemoved(this, index, previousComponent);
                    }
                }

                // The pool receives the old instance only when it differs from the new one;
                // pushing an instance still in use would let CreateComponent hand it out twice.
                GetComponentPool(index).Push(previousComponent);
            } else if (OnComponentReplaced != null) {
                OnComponentReplaced(this, index, previousComponent, replacement);
            }
        }

        /// <summary>
        /// Returns the specified component.
        /// You should check if the entity has the component before getting it.
        /// Throws an exception if the entity doesn't have a component at index.
        /// </summary>
        public IComponent GetComponent(int index) {
            if (!HasComponent(index)) {
                throw new EntityDoesNotHaveComponentException(
                    index,
                    "Cannot get component '" +
                    _poolMetaData.componentNames[index] +
                    "' from " + this + "!",
                    "You should check if an entity has the component" +
                    "before getting it."
                );
            }

            return _components[index];
        }

        /// <summary>
        /// Returns all added components.
        /// </summary>
        public IComponent[] GetComponents() {
            // The returned array is the cache itself and is shared across calls until the next
            // change; callers must not modify it.
            if (_componentsCache == null) {
                var components = EntitasCache.GetIComponentList();
                for (int i = 0; i < _components.Length; i++) {
                    var component = _components[i];
                    if (component != null) {
                        components.Add(component);
                    }
                }
                // The temporary list goes back to EntitasCache after copying, so only the array
                // outlives this call.
                _componentsCache = components.ToArray();
                EntitasCache.PushIComponentList(components);
            }

            return _componentsCache;
        }

        /// <summary>
        /// Returns indices of all added components.
        /// </summary>
        public int[] GetComponentIndices() {
            if (_componentIndicesCache == null) {
                var indices = EntitasCache.GetIntList();
                for (int i = 0; i < _components.Length; i++) {
                    if (_components[i] != null) {
                        indices.Add(i);
                    }
                }
                _componentIndicesCache = indices.ToArray();
                EntitasCache.PushIntList(indices);
            }

            return _componentIndicesCache;
        }

        /// <summary>
        /// Checks if the entity has a component at the index.
        /// </summary>
        public bool HasComponent(int index) {
            return _components[index] != null;
        }

        /// <summary>
        /// Checks if the entity has components at all the indices.
        /// </summary>
        public bool HasComponents(int[] indices) {
            // An empty array returns true, so requiring no components matches every entity.
            for (int i = 0; i < indices.Length; i++) {
                if (_components[indices[i]] == null) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if the entity has any of the components at the indices.
        /// </summary>
        public bool HasAnyComponent(int[] indices) {
            // An empty array returns false, since nothing can match.
            for (int i = 0; i < indices.Length; i++) {
                if (_components[indices[i]] != null) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes all components.
        /// </summary>
        public void RemoveAllComponents() {
            // Cleared up front because the loop only clears it for removals; with no components
            // present, the string is still rebuilt.
            _toStringCache = null;
            for (int i = 0; i < _components.Length; i++) {
                if (_components[i] != null) {
                    replaceComponent(i, null);
                }
            }
        }

        /// <summary>
        /// Pools are created on first use; a null slot in the shared array means no component at
        /// that index has been pooled yet.
        /// </summary>
        public Stack<IComponent> GetComponentPool(int index) {
            var componentPool = _componentPools[index];
            if (componentPool == null) {
                componentPool = new Stack<IComponent>();
                _componentPools[index] = componentPool;
            }

            return componentPool;
        }

        /// <summary>
        /// A pooled instance keeps its old field values; callers must set every field before use.
        /// </summary>
        public IComponent CreateComponent(int index, Type type) {
            var componentPool = GetComponentPool(index);
            return componentPool.Count > 0
                ? componentPool.Pop()
                : (IComponent)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The cast assumes the pool at this index only holds T, which holds as long as each index
        /// always maps to one component type.
        /// </summary>
        public T CreateComponent<T>(int index) where T : new() {
            var componentPool = GetComponentPool(index);
            return componentPool.Count > 0
                ? (T)componentPool.Pop()
                : new T();
        }

        /// <summary>
        /// Counts distinct owners; zero means Release has already raised OnEntityReleased.
        /// </summary>
        public int retainCount { get { return owners.Count; } }

        /// <summary>
        /// Adds the specified owner to the entity.
        /// This Retain/Release is also known as Reference Couting.
        /// The Pool sets the owner automatically when creating the entity.
        /// </summary>
        public Entity Retain(object owner) {
            if (!owners.Add(owner)) {
                throw new EntityIsAlreadyRetainedByOwnerException(this, owner);
            }

            // ToString shows the retain count, so the cached string goes stale on each new owner.
            _toStringCache = null;

            return this;
        }

        /// <summary>
        /// Removes the specified owner to the entity.
        /// This Retain/Release is also known as Reference Couting.
        /// The Pool removes the owner automatically when destroying the entity.
        /// Throws an exception if an owner tries to release but hasn't retained this entity yet.
        /// </summary>
        public void Release(object owner) {
            // Releasing an owner that never retained throws instead of being ignored, so counts
            // cannot drift below the real owners.
            if (!owners.Remove(owner)) {
                throw new EntityIsNotRetainedByOwnerException(this, owner);
            }

            // The released event fires once, on the transition to zero owners; the string cache is
            // only reset then, so ToString may show a stale count while owners remain.
            if (owners.Count == 0) {
                _toStringCache = null;
                if (OnEntityReleased != null) {
                    OnEntityReleased(this);
                }
            }
        }

        /// <summary>
        /// Disabling first means any listener that tries to add components while they are being
        /// removed throws. Removal events still fire, then add, replace and remove handlers are
        /// dropped; OnEntityReleased is kept so the final Release can still report.
        /// </summary>
        internal void destroy() {
            _isEnabled = false;
            RemoveAllComponents();
            OnComponentAdded = null;
            OnComponentReplaced = null;
            OnComponentRemoved = null;
        }

        /// <summary>
        /// Kept apart from destroy so the released handler can still run after components are gone.
        /// </summary>
        internal void removeAllOnEntityReleasedHandlers() {
            OnEntityReleased = null;
        }

        /// <summary>
        /// Creates and returns a human readable string for the entity.
        /// e.g. Entity_1(*1)(Bullet, Position, Remove)
        /// </summary>
        public override string ToString() {
            if (_toStringCache == null) {
                var sb = new StringBuilder()
                    .Append("Entity_").Append(_creationIndex)
                    .Append("(*").Append(retainCount).Append(")")
                    .Append("(");
                var components = GetComponents();
                // For n components there are n - 1 separators, e.g. three names give "A, B, C";
                // with none, the list is "()".
                var lastSeparator = components.Length - 1;
                for (int i = 0; i < components.Length; i++) {
                    sb.Append(components[i].GetType().Name.RemoveComponentSuffix());

                    if (i < lastSeparator) {
                        sb.Append(", ");
                    }
                }
                sb.Append(")");
                _toStringCache = sb.ToString();
            }

            return _toStringCache;
        }

        /// <summary>
        /// With replaceComponents false, any blueprint index already present throws partway through
        /// and leaves earlier components applied.
        /// </summary>
        public Entity ApplyBlueprint(Blueprint blueprint, bool replaceComponents = false) {
            for (int i = 0, blueprintComponentsLength = blueprint.components.Length; i < blueprintComponentsLength; i++) {
                var blueprintComponent = blueprint.components[i];
                if (replaceComponents) {
                    ReplaceComponent(blueprintComponent.index, blueprintComponent.CreateComponent(this));
                } else {
                    AddComponent(blueprintComponent.index, blueprintComponent.CreateComponent(this));
                }
            }

            return this;
        }
    }
}
