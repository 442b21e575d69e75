/*
 * Value object holding one doctor's value for a typed additional-info field, together with that
 * field's type id and name, its validation pattern and its obligatoriness. The constructor is
 * private, so Create is the only way to build one, and Create copies its arguments without any
 * checks.
 */
using System;
using System.Collections.Generic;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.Doctor
{
    public sealed class DoctorAdditionalInfoValueObject : AdditionalInfoValueObject
    {
        public Guid DoctorId { get; internal set; }

        private DoctorAdditionalInfoValueObject()
        {

        }

        public static DoctorAdditionalInfoValueObject Create(Guid doctorId, Guid additionalInfoTypeId, string additionalInfoTypeName, string additionalInfoValue, string validationRegex, ObligatorinessEnum obligatoriness)
        {
            return (new DoctorAdditionalInfoValueObject()
            {
                DoctorId = doctorId,
                AdditionalInfoTypeId = additionalInfoTypeId,
                AdditionalInfoTypeName = additionalInfoTypeName,
                AdditionalInfoValue = additionalInfoValue,
                ValidationRegex = validationRegex,
                Obligatoriness = obligatoriness
            });
        }

        /// <summary>
        /// ValidationRegex is set by Create but not yielded here, so two values that differ only in
        /// their pattern produce the same sequence.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return DoctorId;
            yield return AdditionalInfoTypeId;
            yield return AdditionalInfoTypeName;
            yield return AdditionalInfoValue;
            yield return Obligatoriness;
        }
    }
}
