using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 39 holds the regenator; the getter throws when it is absent.
        /// </summary>
        public RegenatorComponent regenator { get { return (RegenatorComponent)GetComponent(39); } }
        public bool hasRegenator { get { return HasComponent(39); } }

        /// <summary>
        /// Both times are stored as given; a pooled instance is fully overwritten.
        /// </summary>
        public Entity AddRegenator(float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<RegenatorComponent>(39);
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            return AddComponent(39, Comp);
        }

        /// <summary>
        /// Called for each timer update; each call fires OnComponentReplaced and pools the previous
        /// instance.
        /// </summary>
        public Entity ReplaceRegenator(float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<RegenatorComponent>(39);
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            ReplaceComponent(39, Comp);
            return this;
        }

        public Entity RemoveRegenator() {
            return RemoveComponent(39);
        }
    }
}
