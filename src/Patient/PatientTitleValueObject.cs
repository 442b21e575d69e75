/*
 * Holds a patient's title as an id plus a name, created only through Create. ABP's ValueObject
 * compares instances by the id and name that GetAtomicValues yields.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Patient
{
    public class PatientTitleValueObject : ValueObject
    {
        public Guid TitleId { get; internal set; }
        public string TitleName { get; internal set; }

        private PatientTitleValueObject() { }
        public static PatientTitleValueObject Create(Guid titleId, string titleName)
        {
            return new PatientTitleValueObject
            {
                TitleId = titleId,
                TitleName = titleName
            };
        }
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return TitleId;
            yield return TitleName;
        }
    }
}
