/*
 * Gives Entity typed read, add, replace and remove access to the AchievementClaim component, which
 * sits in the slot numbered by DataComponentIds.
 */
using Entitas;
using Dralerio.Event.Achievement;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// GetComponent throws when the slot is empty, so check hasAchievementClaim first.
        /// </summary>
        public AchievementClaim achievementClaim { get { return (AchievementClaim)GetComponent(DataComponentIds.AchievementClaim); } }
        public bool hasAchievementClaim { get { return HasComponent(DataComponentIds.AchievementClaim); } }

        /// <summary>
        /// CreateComponent may hand back a recycled instance, so Id is always reset; Entitas throws
        /// if the slot is already filled.
        /// </summary>
        public Entity AddAchievementClaim(string newId) {
            var Comp = this.CreateComponent<AchievementClaim>(DataComponentIds.AchievementClaim);
            Comp.Id = newId;
            return AddComponent(DataComponentIds.AchievementClaim, Comp);
        }

        public Entity ReplaceAchievementClaim(string newId) {
            var Comp = this.CreateComponent<AchievementClaim>(DataComponentIds.AchievementClaim);
            Comp.Id = newId;
            ReplaceComponent(DataComponentIds.AchievementClaim, Comp);
            return this;
        }

        public Entity RemoveAchievementClaim() {
            return RemoveComponent(DataComponentIds.AchievementClaim);
        }
    }
}
