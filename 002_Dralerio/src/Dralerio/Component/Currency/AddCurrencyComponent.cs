/*
 * Data-pool request to add an amount of one currency, tagged with its source and a source id.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.Currency;

namespace Dralerio.Component.Currency
{
    [Pool("Data")]
    public class AddCurrencyComponent : IComponent
    {
        public CurrencyType Currency;

        public int Amount;

        public CurrencySource Source;

        public string SourceId;
    }
}
