/*
 * Tracks a regeneration timer on an entity under GameplayComponentIds.Regenator. The timer is
 * stored as two floats: a duration and the time elapsed so far.
 */
using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public RegenatorComponent regenator { get { return (RegenatorComponent)GetComponent(GameplayComponentIds.Regenator); } }
        public bool hasRegenator { get { return HasComponent(GameplayComponentIds.Regenator); } }

        /// <summary>
        /// Both values are stored as passed, with no check that RegenElapsed stays within
        /// RegenDuration; (5f, 0f) stores a duration of 5 with nothing elapsed.
        /// </summary>
        public Entity AddRegenator(float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<RegenatorComponent>(GameplayComponentIds.Regenator);
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            return AddComponent(GameplayComponentIds.Regenator, Comp);
        }

        /// <summary>
        /// Replace rewrites both floats, so advancing the timer means passing the unchanged
        /// duration along with the new elapsed value.
        /// </summary>
        public Entity ReplaceRegenator(float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<RegenatorComponent>(GameplayComponentIds.Regenator);
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            ReplaceComponent(GameplayComponentIds.Regenator, Comp);
            return this;
        }

        public Entity RemoveRegenator() {
            return RemoveComponent(GameplayComponentIds.Regenator);
        }
    }
}
