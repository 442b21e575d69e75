/*
 * Value object for one additional-info entry of a patient: the patient id plus the type id, type
 * name, entered value, validation pattern and obligatoriness inherited from the shared base. The
 * constructor is private, so Create is the only way to build one, and it copies each argument as
 * given.
 */
using System;
using System.Collections.Generic;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.Patient
{
    public sealed class PatientAdditionalInfoValueObject : AdditionalInfoValueObject
    {
        public Guid PatientId { get; internal set; }

        private PatientAdditionalInfoValueObject()
        {

        }

        public static PatientAdditionalInfoValueObject Create(Guid patientId, Guid additionalInfoTypeId, string additionalInfoTypeName, string additionalInfoValue, string validationRegex, ObligatorinessEnum obligatoriness)
        {
            return (new PatientAdditionalInfoValueObject()
            {
                PatientId = patientId,
                AdditionalInfoTypeId = additionalInfoTypeId,
                AdditionalInfoTypeName = additionalInfoTypeName,
                AdditionalInfoValue = additionalInfoValue,
                ValidationRegex = validationRegex,
                Obligatoriness = obligatoriness
            });
        }

        /// <summary>
        /// ValidationRegex is not yielded, so two entries that differ only in their validation
        /// pattern compare as equal.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return PatientId;
            yield return AdditionalInfoTypeId;
            yield return AdditionalInfoTypeName;
            yield return AdditionalInfoValue;
            yield return Obligatoriness;
        }
    }
}
