/*
 * Data-pool accessors for UseCurrencyComponent, a request to spend currencies. It holds a Fake
 * flag, a callback taking a bool and a list of CurrencyType, a list of currency-amount pairs, a
 * CurrencyUsage and a usage id. Add, Replace and Remove fill and attach the component through
 * DataComponentIds.UseCurrency.
 */
using Entitas;
using Dralerio.Component.Currency;
using System.Collections.Generic;
using System;

namespace Entitas {
    public partial class Entity {
        public UseCurrencyComponent useCurrency { get { return (UseCurrencyComponent)GetComponent(DataComponentIds.UseCurrency); } }
        public bool hasUseCurrency { get { return HasComponent(DataComponentIds.UseCurrency); } }

        public Entity AddUseCurrency(bool newFake, Action<bool,List<CurrencyType>> newCallback, List<KeyValuePair<CurrencyType,int>> newCurrencies, CurrencyUsage newUsage, string newUsageId) {
            var Comp = this.CreateComponent<UseCurrencyComponent>(DataComponentIds.UseCurrency);
            Comp.Fake = newFake;
            // These accessors only store the callback and never call it. The Currencies list is
            // kept by reference, so later edits to that list show in the component.
            Comp.Callback = newCallback;
            Comp.Currencies = newCurrencies;
            Comp.Usage = newUsage;
            Comp.UsageId = newUsageId;
            return AddComponent(DataComponentIds.UseCurrency, Comp);
        }

        public Entity ReplaceUseCurrency(bool newFake, Action<bool,List<CurrencyType>> newCallback, List<KeyValuePair<CurrencyType,int>> newCurrencies, CurrencyUsage newUsage, string newUsageId) {
            var Comp = this.CreateComponent<UseCurrencyComponent>(DataComponentIds.UseCurrency);
            Comp.Fake = newFake;
            Comp.Callback = newCallback;
            Comp.Currencies = newCurrencies;
            Comp.Usage = newUsage;
            Comp.UsageId = newUsageId;
            ReplaceComponent(DataComponentIds.UseCurrency, Comp);
            return this;
        }

        public Entity RemoveUseCurrency() {
            return RemoveComponent(DataComponentIds.UseCurrency);
        }
    }
}
