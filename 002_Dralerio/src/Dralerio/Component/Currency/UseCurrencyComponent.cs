/*
 * Data-pool request to spend a list of currency amounts for a given usage. The result comes back
 * through Callback as a bool and a list of currency types.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Currency;

namespace Dralerio.Component.Currency
{
    [Pool("Data")]
    public class UseCurrencyComponent : IComponent
    {
        public bool Fake;

        public Action<bool, List<CurrencyType>> Callback;

        public List<KeyValuePair<CurrencyType, int>> Currencies;

        public CurrencyUsage Usage;

        public string UsageId;
    }
}
