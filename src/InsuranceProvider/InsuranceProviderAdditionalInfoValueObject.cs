/*
 * Carries one additional-info entry for an insurance provider: Create copies the provider id and
 * code, the info type, value, validation pattern and obligatoriness into a new instance, and
 * GetAtomicValues supplies the parts that value equality compares.
 */
using gardenor.lims.adminpanel.Enums;
using System;
using System.Collections.Generic;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public class InsuranceProviderAdditionalInfoValueObject : AdditionalInfoValueObject
    {
        public Guid InsuranceProviderId { get; internal set; }
        public string InsuranceProviderCode { get; internal set; }

        /// <summary>
        /// Every argument is assigned as given, with no checks, so null strings and empty ids pass
        /// through unchanged.
        /// </summary>
        public static InsuranceProviderAdditionalInfoValueObject Create(
      Guid insuranceProviderId
     , string insuranceProviderCode
     , Guid additionalInfoTypeId
     , string additionalInfoTypeName
     , string additionalInfoValue
     , string validationRegex
     , ObligatorinessEnum obligatoriness
     )
        {
            return new InsuranceProviderAdditionalInfoValueObject()
            {
                InsuranceProviderId = insuranceProviderId,
                InsuranceProviderCode = insuranceProviderCode,
                AdditionalInfoTypeId = additionalInfoTypeId,
                AdditionalInfoTypeName = additionalInfoTypeName,
                AdditionalInfoValue = additionalInfoValue,
                ValidationRegex = validationRegex,
                Obligatoriness = obligatoriness,
            };
        }

        /// <summary>
        /// ValidationRegex is not yielded, so two entries that differ only in their pattern compare
        /// as equal.
        /// </summary>
        protected override IEnumerable<object?> GetAtomicValues()
        {
            yield return InsuranceProviderId;
            yield return InsuranceProviderCode;
            yield return AdditionalInfoTypeId;
            yield return AdditionalInfoTypeName;
            yield return AdditionalInfoValue;
            yield return Obligatoriness;
        }
    }
}
