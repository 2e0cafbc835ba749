using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 19 holds the filler; check hasFiller first.
        /// </summary>
        public FillerComponent filler { get { return (FillerComponent)GetComponent(19); } }
        public bool hasFiller { get { return HasComponent(19); } }

        /// <summary>
        /// All three fields are stored as given, with no check that elapsed is within duration.
        /// </summary>
        public Entity AddFiller(bool newEnabled, float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<FillerComponent>(19);
            Comp.Enabled = newEnabled;
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            return AddComponent(19, Comp);
        }

        /// <summary>
        /// Used to advance the regen time; each call pools the previous instance and fires a
        /// replace event.
        /// </summary>
        public Entity ReplaceFiller(bool newEnabled, float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<FillerComponent>(19);
            Comp.Enabled = newEnabled;
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            ReplaceComponent(19, Comp);
            return this;
        }

        public Entity RemoveFiller() {
            return RemoveComponent(19);
        }
    }
}
