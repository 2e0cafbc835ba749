// Stand-in for the Entitas framework (Unity visual debugging): DebugSystems, whose scene container the game
// destroys. Outside the editor the game builds plain Features, so no DebugSystems is ever made here.
using UnityEngine;

namespace Entitas.Unity.VisualDebugging
{
    public class DebugSystems : Systems
    {
        /// <summary>The scene object that shows the systems; none is made.</summary>
        public GameObject container { get; private set; }
    }
}
