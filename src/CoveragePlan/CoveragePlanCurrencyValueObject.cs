/*
 * Wraps a currency's id, code and name as a value object that a coverage plan carries;
 * CoveragePlanEntity.Create builds one from the currency in its args.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlan
{
    public class CoveragePlanCurrencyValueObject : ValueObject
    {
        public Guid CurrencyId { get; internal set; }
        public string CurrencyCode { get; internal set; }
        public string CurrencyName { get; internal set; }

        private CoveragePlanCurrencyValueObject() { }
        public static CoveragePlanCurrencyValueObject Create(Guid currencytId, string currencyCode, string currencyName)
        {
            return new CoveragePlanCurrencyValueObject()
            {
                CurrencyId = currencytId,
                CurrencyCode = currencyCode,
                CurrencyName = currencyName,
            };
        }

        /// <summary>
        /// All three fields decide equality, so the same currency id with a different name counts
        /// as a different value.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return CurrencyId;
            yield return CurrencyCode;
            yield return CurrencyName;
        }

    }
}
