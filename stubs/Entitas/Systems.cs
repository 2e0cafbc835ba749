// Stand-in for the Entitas framework: CreateSystem, ReactiveSystem, Systems and Feature.
using System.Collections.Generic;

namespace Entitas
{
    public static class PoolSystemExtension
    {
        /// <summary>
        /// Hands the system its pool (ISetPool) and Pools.sharedInstance (ISetPools), and only then
        /// reads its triggers: reactive systems, checked at run time, come back wrapped in a
        /// ReactiveSystem; any other system comes back as it is.
        /// </summary>
        public static ISystem CreateSystem(this Pool pool, ISystem system)
        {
            if (system is ISetPool setPool)
            {
                setPool.SetPool(pool);
            }
            if (system is ISetPools setPools)
            {
                setPools.SetPools(Pools.sharedInstance);
            }
            if (system is IReactiveSystem reactiveSystem)
            {
                return new ReactiveSystem(pool, reactiveSystem);
            }
            if (system is IMultiReactiveSystem multiReactiveSystem)
            {
                return new ReactiveSystem(pool, multiReactiveSystem);
            }
            return system;
        }

        public static ISystem CreateSystem(this Pool pool, IReactiveExecuteSystem system)
        {
            return pool.CreateSystem((ISystem)system);
        }

        public static ISystem CreateSystem<T>(this Pool pool) where T : ISystem, new()
        {
            return pool.CreateSystem((ISystem)new T());
        }
    }

    /// <summary>
    /// Runs a reactive system: a collector over its trigger groups, active from construction, and
    /// on Execute the collected entities, handed over after the collector is cleared (so entities
    /// changed during the run are collected for the next one). Nothing collected, no call.
    /// </summary>
    public class ReactiveSystem : IExecuteSystem
    {
        readonly IReactiveExecuteSystem _subsystem;
        readonly EntityCollector _collector;

        public ReactiveSystem(Pool pool, IReactiveSystem subSystem)
            : this(pool, subSystem, new[] { subSystem.trigger })
        {
        }

        public ReactiveSystem(Pool pool, IMultiReactiveSystem subSystem)
            : this(pool, subSystem, subSystem.triggers)
        {
        }

        ReactiveSystem(Pool pool, IReactiveExecuteSystem subSystem, TriggerOnEvent[] triggers)
        {
            _subsystem = subSystem;
            var groups = new Group[triggers.Length];
            var eventTypes = new GroupEventType[triggers.Length];
            for (int i = 0; i < triggers.Length; i++)
            {
                groups[i] = pool.GetGroup(triggers[i].trigger);
                eventTypes[i] = triggers[i].eventType;
            }
            _collector = new EntityCollector(groups, eventTypes);
        }

        public IReactiveExecuteSystem subsystem
        {
            get { return _subsystem; }
        }

        public void Deactivate()
        {
            _collector.Deactivate();
        }

        public void Clear()
        {
            _collector.ClearCollectedEntities();
        }

        public void Execute()
        {
            if (_collector.collectedEntities.Count == 0)
            {
                return;
            }
            var entities = new List<Entity>(_collector.collectedEntities);
            _collector.ClearCollectedEntities();
            _subsystem.Execute(entities);
        }
    }

    /// <summary>
    /// Runs its systems in the order added. The initialize, cleanup and tear-down lists look
    /// inside a ReactiveSystem at the system it wraps; the wrapper itself is the execute entry.
    /// </summary>
    public class Systems : IInitializeSystem, IExecuteSystem, ICleanupSystem, ITearDownSystem
    {
        readonly List<IInitializeSystem> _initializeSystems = new List<IInitializeSystem>();
        readonly List<IExecuteSystem> _executeSystems = new List<IExecuteSystem>();
        readonly List<ICleanupSystem> _cleanupSystems = new List<ICleanupSystem>();
        readonly List<ITearDownSystem> _tearDownSystems = new List<ITearDownSystem>();

        public Systems Add(ISystem system)
        {
            var inner = system is ReactiveSystem reactiveSystem ? reactiveSystem.subsystem : system;
            if (inner is IInitializeSystem initializeSystem)
            {
                _initializeSystems.Add(initializeSystem);
            }
            if (system is IExecuteSystem executeSystem)
            {
                _executeSystems.Add(executeSystem);
            }
            if (inner is ICleanupSystem cleanupSystem)
            {
                _cleanupSystems.Add(cleanupSystem);
            }
            if (inner is ITearDownSystem tearDownSystem)
            {
                _tearDownSystems.Add(tearDownSystem);
            }
            return this;
        }

        public void Initialize()
        {
            for (int i = 0; i < _initializeSystems.Count; i++)
            {
                _initializeSystems[i].Initialize();
            }
        }

        public void Execute()
        {
            for (int i = 0; i < _executeSystems.Count; i++)
            {
                _executeSystems[i].Execute();
            }
        }

        public void Cleanup()
        {
            for (int i = 0; i < _cleanupSystems.Count; i++)
            {
                _cleanupSystems[i].Cleanup();
            }
        }

        public void TearDown()
        {
            for (int i = 0; i < _tearDownSystems.Count; i++)
            {
                _tearDownSystems[i].TearDown();
            }
        }

        /// <summary>Deactivates every reactive system, also those of nested Systems.</summary>
        public void DeactivateReactiveSystems()
        {
            foreach (var system in _executeSystems)
            {
                if (system is ReactiveSystem reactiveSystem)
                {
                    reactiveSystem.Deactivate();
                }
                else if (system is Systems nested)
                {
                    nested.DeactivateReactiveSystems();
                }
            }
        }

        /// <summary>Drops what every reactive system (also of nested Systems) has collected.</summary>
        public void ClearReactiveSystems()
        {
            foreach (var system in _executeSystems)
            {
                if (system is ReactiveSystem reactiveSystem)
                {
                    reactiveSystem.Clear();
                }
                else if (system is Systems nested)
                {
                    nested.ClearReactiveSystems();
                }
            }
        }
    }

    /// <summary>A named group of systems; the name only serves visual debugging, which is not here.</summary>
    public class Feature : Systems
    {
        public Feature(string name)
        {
        }
    }
}
