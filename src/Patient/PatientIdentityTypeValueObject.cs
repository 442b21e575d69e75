/*
 * Value object recording a patient's identity document: the identity type's id and name plus the
 * document value. Instances come only from Create, and all three fields take part in equality, so
 * a changed type name or number yields a different value.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Patient
{
    /// <summary>
    /// The patient's identity document: a copy of the identity type's id and name, and the number.
    /// </summary>
    public class PatientIdentityTypeValueObject : ValueObject
    {
        public Guid IdentityTypeId { get; internal set; }
        public string IdentityTypeName { get; internal set; }
        public string IdentityTypeValue { get; internal set; }

        private PatientIdentityTypeValueObject() { }
        /// <summary>
        /// Copies the three arguments unchanged; a null name or value is accepted.
        /// </summary>
        public static PatientIdentityTypeValueObject Create(Guid identityTypeId, string identityTypeName, string identityTypeValue)
        {
            return new PatientIdentityTypeValueObject
            {
                IdentityTypeId = identityTypeId,
                IdentityTypeName = identityTypeName,
                IdentityTypeValue = identityTypeValue
            };
        }
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return IdentityTypeId;
            yield return IdentityTypeName;
            yield return IdentityTypeValue;
        }
    }
}
