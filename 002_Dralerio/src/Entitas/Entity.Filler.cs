/*
 * Gives an entity a filler component holding an on/off flag, a regeneration duration and the time
 * elapsed toward it, at the gameplay Filler index. Add and Replace build a fresh component from
 * those three values; Replace returns this entity and Remove clears the slot.
 */
using Entitas;
using Dralerio.Component.Material;

namespace Entitas {
    public partial class Entity {
        public FillerComponent filler { get { return (FillerComponent)GetComponent(GameplayComponentIds.Filler); } }
        public bool hasFiller { get { return HasComponent(GameplayComponentIds.Filler); } }

        public Entity AddFiller(bool newEnabled, float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<FillerComponent>(GameplayComponentIds.Filler);
            Comp.Enabled = newEnabled;
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            return AddComponent(GameplayComponentIds.Filler, Comp);
        }

        /// <summary>
        /// Advancing the elapsed time through this method means passing the new RegenElapsed
        /// together with the unchanged Enabled and RegenDuration.
        /// </summary>
        public Entity ReplaceFiller(bool newEnabled, float newRegenDuration, float newRegenElapsed) {
            var Comp = this.CreateComponent<FillerComponent>(GameplayComponentIds.Filler);
            Comp.Enabled = newEnabled;
            Comp.RegenDuration = newRegenDuration;
            Comp.RegenElapsed = newRegenElapsed;
            ReplaceComponent(GameplayComponentIds.Filler, Comp);
            return this;
        }

        public Entity RemoveFiller() {
            return RemoveComponent(GameplayComponentIds.Filler);
        }
    }
}
