/*
 * Gameplay accessors for SoupComponent, whose only field is the HasSoup flag. soup and hasSoup
 * read the component at GameplayComponentIds.Soup, and the three methods add, replace or remove
 * it.
 */
using Entitas;
using Dralerio.Component.Material.Compound;

namespace Entitas {
    public partial class Entity {
        public SoupComponent soup { get { return (SoupComponent)GetComponent(GameplayComponentIds.Soup); } }
        public bool hasSoup { get { return HasComponent(GameplayComponentIds.Soup); } }

        public Entity AddSoup(bool newHasSoup) {
            var Comp = this.CreateComponent<SoupComponent>(GameplayComponentIds.Soup);
            Comp.HasSoup = newHasSoup;
            return AddComponent(GameplayComponentIds.Soup, Comp);
        }

        public Entity ReplaceSoup(bool newHasSoup) {
            var Comp = this.CreateComponent<SoupComponent>(GameplayComponentIds.Soup);
            // A new component is filled and swapped in rather than soup.HasSoup being edited in
            // place, so the change passes through ReplaceComponent.
            Comp.HasSoup = newHasSoup;
            ReplaceComponent(GameplayComponentIds.Soup, Comp);
            return this;
        }

        public Entity RemoveSoup() {
            return RemoveComponent(GameplayComponentIds.Soup);
        }
    }
}
