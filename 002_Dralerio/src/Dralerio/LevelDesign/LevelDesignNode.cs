/*
 * Base for scene nodes that create their gameplay entities when Init gets a stage number.
 */
using Dralerio.Component.Placement;
using UnityEngine;
using Dralerio.Utilities;

namespace Dralerio.LevelDesign
{
    public abstract class LevelDesignNode : MonoBehaviour
    {
        public abstract void Init(int stage);
    }
}
