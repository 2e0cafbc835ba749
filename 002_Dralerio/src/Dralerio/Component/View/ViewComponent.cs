/*
 * Two gameplay-pool components: one holds an entity's GameObject, the other a GameObject kept as a
 * prefab.
 */
using Entitas;
using UnityEngine;
using Entitas.CodeGenerator;

namespace Dralerio.Component.View
{
    [Pool("Gameplay")]
    public class ViewComponent : IComponent
    {

        public GameObject GameObject;

    }

    [Pool("Gameplay")]
    public class InstantiableComponent : IComponent
    {

        public GameObject Prefab;

    }

}
