/*
 * Pairs a provider category id with its name as a value object that is compared on both fields.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public class InsuranceProviderCategoryValueObject : ValueObject
    {
        public Guid ProviderCategoryId { get; internal set; }
        public string ProviderCategoryName { get; internal set; }

        /// <summary>
        /// Kept private so that other code builds instances through Create and not by filling in an
        /// empty object.
        /// </summary>
        private InsuranceProviderCategoryValueObject() { }

        public static InsuranceProviderCategoryValueObject Create(
            Guid providerCategoryId
           , string providerCategoryName
           )
        {
            return new InsuranceProviderCategoryValueObject()
            {
                ProviderCategoryId = providerCategoryId,
                ProviderCategoryName = providerCategoryName,
            };
        }

        /// <summary>
        /// Id and name are both compared, so the same id under a different category name is a
        /// different value.
        /// </summary>
        protected override IEnumerable<object?> GetAtomicValues()
        {
            yield return ProviderCategoryId;
            yield return ProviderCategoryName;
        }
    }
}
