// Stand-in for the Entitas framework: the component marker and the system interfaces.
using System.Collections.Generic;

namespace Entitas
{
    /// <summary>Marker for everything an entity can hold (classes and structs).</summary>
    public interface IComponent
    {
    }

    public interface ISystem
    {
    }

    public interface IInitializeSystem : ISystem
    {
        void Initialize();
    }

    public interface IExecuteSystem : ISystem
    {
        void Execute();
    }

    public interface ICleanupSystem : ISystem
    {
        void Cleanup();
    }

    public interface ITearDownSystem : ISystem
    {
        void TearDown();
    }

    /// <summary>Receives the entities collected since its last run (see ReactiveSystem).</summary>
    public interface IReactiveExecuteSystem : ISystem
    {
        void Execute(List<Entity> entities);
    }

    public interface IReactiveSystem : IReactiveExecuteSystem
    {
        TriggerOnEvent trigger { get; }
    }

    public interface IMultiReactiveSystem : IReactiveExecuteSystem
    {
        TriggerOnEvent[] triggers { get; }
    }

    /// <summary>CreateSystem hands the system its pool before anything else.</summary>
    public interface ISetPool
    {
        void SetPool(Pool pool);
    }

    /// <summary>CreateSystem hands the system Pools.sharedInstance before anything else.</summary>
    public interface ISetPools
    {
        void SetPools(Pools pools);
    }
}
