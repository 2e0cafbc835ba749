/*
 * Gameplay accessors linking an entity to a Unity GameObject through ViewComponent. view reads the
 * component at GameplayComponentIds.View, hasView tests for it, and Add, Replace and Remove set or
 * drop it.
 */
using Entitas;
using Dralerio.Component.View;
using UnityEngine;

namespace Entitas {
    public partial class Entity {
        public ViewComponent view { get { return (ViewComponent)GetComponent(GameplayComponentIds.View); } }
        public bool hasView { get { return HasComponent(GameplayComponentIds.View); } }

        public Entity AddView(GameObject newGameObject) {
            var Comp = this.CreateComponent<ViewComponent>(GameplayComponentIds.View);
            Comp.GameObject = newGameObject;
            return AddComponent(GameplayComponentIds.View, Comp);
        }

        public Entity ReplaceView(GameObject newGameObject) {
            var Comp = this.CreateComponent<ViewComponent>(GameplayComponentIds.View);
            Comp.GameObject = newGameObject;
            ReplaceComponent(GameplayComponentIds.View, Comp);
            return this;
        }

        /// <summary>
        /// Removing the component only drops the reference; nothing here destroys the GameObject.
        /// </summary>
        public Entity RemoveView() {
            return RemoveComponent(GameplayComponentIds.View);
        }
    }
}
