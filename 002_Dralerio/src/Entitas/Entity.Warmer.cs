/*
 * Same pattern for the Warmer flag. isWarmer attaches one static WarmerComponent shared by every
 * entity, or removes it, and IsWarmer sets the flag and returns the entity.
 */
using Entitas;
using Dralerio.Component.Cooking;

namespace Entitas {
    public partial class Entity {
        static readonly Dralerio.Component.Cooking.WarmerComponent warmerComponent = new Dralerio.Component.Cooking.WarmerComponent();

        public bool isWarmer {
            get { return HasComponent(GameplayComponentIds.Warmer); }
            set {
                // Only a change of value reaches AddComponent or RemoveComponent.
                if (value != isWarmer) {
                    if (value) {
                        AddComponent(GameplayComponentIds.Warmer, warmerComponent);
                    } else {
                        RemoveComponent(GameplayComponentIds.Warmer);
                    }
                }
            }
        }

        public Entity IsWarmer(bool value) {
            isWarmer = value;
            return this;
        }
    }
}
