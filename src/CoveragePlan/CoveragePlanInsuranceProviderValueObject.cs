/*
 * Wraps an insurance provider's id, code and name as a value object. CoveragePlanEntity.Create
 * builds one from args.Provider for each plan it makes. The private constructor means code outside
 * the class can only obtain one through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlan
{
    public class CoveragePlanInsuranceProviderValueObject : ValueObject
    {
        public Guid InsuranceProviderId { get; internal set; }
        public string InsuranceProviderCode { get; internal set; }
        public string InsuranceProviderName { get; internal set; }

        private CoveragePlanInsuranceProviderValueObject() { }
        public static CoveragePlanInsuranceProviderValueObject Create(Guid insuranceProviderId, string insuranceProviderCode, string insuranceProviderName)
        {
            return new CoveragePlanInsuranceProviderValueObject()
            {
                InsuranceProviderId = insuranceProviderId,
                InsuranceProviderCode = insuranceProviderCode,
                InsuranceProviderName = insuranceProviderName,
            };
        }

        /// <summary>
        /// Equality compares id, code and name in that order, so a provider whose name changes
        /// becomes a different value.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return InsuranceProviderId;
            yield return InsuranceProviderCode;
            yield return InsuranceProviderName;
        }
    }
}
