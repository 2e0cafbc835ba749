/*
 * Gives Entity typed access to AddCurrencyComponent in the DataComponentIds slot, with add and
 * replace calls that set all four fields together.
 */
using Entitas;
using Dralerio.Component.Currency;

namespace Entitas {
    public partial class Entity {
        public AddCurrencyComponent addCurrency { get { return (AddCurrencyComponent)GetComponent(DataComponentIds.AddCurrency); } }
        public bool hasAddCurrency { get { return HasComponent(DataComponentIds.AddCurrency); } }

        /// <summary>
        /// All four fields are written because a recycled instance keeps its old values; Amount is
        /// stored as given, with no check for zero or negatives, and SourceId may be null.
        /// </summary>
        public Entity AddAddCurrency(CurrencyType newCurrency, int newAmount, CurrencySource newSource, string newSourceId) {
            var Comp = this.CreateComponent<AddCurrencyComponent>(DataComponentIds.AddCurrency);
            Comp.Currency = newCurrency;
            Comp.Amount = newAmount;
            Comp.Source = newSource;
            Comp.SourceId = newSourceId;
            return AddComponent(DataComponentIds.AddCurrency, Comp);
        }

        /// <summary>
        /// Works whether or not the slot is filled: an existing component is swapped for the new
        /// instance, and an empty slot is simply filled.
        /// </summary>
        public Entity ReplaceAddCurrency(CurrencyType newCurrency, int newAmount, CurrencySource newSource, string newSourceId) {
            var Comp = this.CreateComponent<AddCurrencyComponent>(DataComponentIds.AddCurrency);
            Comp.Currency = newCurrency;
            Comp.Amount = newAmount;
            Comp.Source = newSource;
            Comp.SourceId = newSourceId;
            ReplaceComponent(DataComponentIds.AddCurrency, Comp);
            return this;
        }

        /// <summary>
        /// Throws if no AddCurrencyComponent is present.
        /// </summary>
        public Entity RemoveAddCurrency() {
            return RemoveComponent(DataComponentIds.AddCurrency);
        }
    }
}
