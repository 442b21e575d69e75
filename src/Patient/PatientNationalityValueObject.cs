/*
 * Holds a patient's nationality as an id plus a display name, created only through Create.
 * GetAtomicValues yields id then name, so ABP's ValueObject treats two instances with the same id
 * and name as equal.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Patient
{
    public class PatientNationalityValueObject : ValueObject
    {
        public Guid NationalityId { get; internal set; }
        public string NationalityName { get; internal set; }
 
        private PatientNationalityValueObject() { }
        public static PatientNationalityValueObject Create(Guid nationalityId, string? nationalityName)
        {
            return new PatientNationalityValueObject
            {
                NationalityId = nationalityId,
                NationalityName = nationalityName
            };
        }
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return NationalityId;
            yield return NationalityName;
        }
    }
}
