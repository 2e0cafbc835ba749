/*
 * Stores a collectible reward on an entity under GameplayComponentIds.PickableGold. The reward is
 * made of an integer Gold, a float Tip and an integer Xp.
 */
using Entitas;
using Dralerio.Component.Wave;

namespace Entitas {
    public partial class Entity {
        public PickableGoldComponent pickableGold { get { return (PickableGoldComponent)GetComponent(GameplayComponentIds.PickableGold); } }
        public bool hasPickableGold { get { return HasComponent(GameplayComponentIds.PickableGold); } }

        /// <summary>
        /// Gold and Xp are both int, so passing them in swapped order still compiles; (10, 0.5f, 3)
        /// stores Gold 10, Tip 0.5 and Xp 3. Nothing here combines Tip with Gold or rounds it.
        /// </summary>
        public Entity AddPickableGold(int newGold, float newTip, int newXp) {
            var Comp = this.CreateComponent<PickableGoldComponent>(GameplayComponentIds.PickableGold);
            Comp.Gold = newGold;
            Comp.Tip = newTip;
            Comp.Xp = newXp;
            return AddComponent(GameplayComponentIds.PickableGold, Comp);
        }

        public Entity ReplacePickableGold(int newGold, float newTip, int newXp) {
            var Comp = this.CreateComponent<PickableGoldComponent>(GameplayComponentIds.PickableGold);
            Comp.Gold = newGold;
            Comp.Tip = newTip;
            Comp.Xp = newXp;
            ReplaceComponent(GameplayComponentIds.PickableGold, Comp);
            return this;
        }

        public Entity RemovePickableGold() {
            return RemoveComponent(GameplayComponentIds.PickableGold);
        }
    }
}
