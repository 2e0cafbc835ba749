using Entitas;
using Dralerio.Component.Currency;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 1 is shared with cholo in the same partial class; which accessor applies depends on
        /// which pool built the entity.
        /// </summary>
        public AddCurrencyComponent addCurrency { get { return (AddCurrencyComponent)GetComponent(1); } }
        public bool hasAddCurrency { get { return HasComponent(1); } }

        /// <summary>
        /// Amount is stored as given; no sign or range check is made here.
        /// </summary>
        public Entity AddAddCurrency(CurrencyType newCurrency, int newAmount, CurrencySource newSource, string newSourceId) {
            var Comp = this.CreateComponent<AddCurrencyComponent>(1);
            Comp.Currency = newCurrency;
            Comp.Amount = newAmount;
            Comp.Source = newSource;
            // SourceId is stored as given, null included.
            Comp.SourceId = newSourceId;
            return AddComponent(1, Comp);
        }

        public Entity ReplaceAddCurrency(CurrencyType newCurrency, int newAmount, CurrencySource newSource, string newSourceId) {
            var Comp = this.CreateComponent<AddCurrencyComponent>(1);
            Comp.Currency = newCurrency;
            Comp.Amount = newAmount;
            Comp.Source = newSource;
            Comp.SourceId = newSourceId;
            ReplaceComponent(1, Comp);
            return this;
        }

        public Entity RemoveAddCurrency() {
            return RemoveComponent(1);
        }
    }
}
