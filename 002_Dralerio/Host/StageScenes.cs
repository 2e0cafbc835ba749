// Stands in for the Unity stage scenes (dralerioi, kababi, pastry, pizza): GameKernel and the level-design nodes.
namespace Dralerio.Host
{
    public static class StageScenes
    {
        /// <summary>Registers the stage scenes, each under its stage id (the scene name Kernel loads).</summary>
        public static void Register()
        {
        }
    }
}
