/*
 * Records which requirements form is linked to an insurance provider, by id and name, with value
 * equality over both.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public class InsuranceProviderLinkedRequirementsFormValueObject : ValueObject
    {
        public Guid LinkedRequirementsFormId { get; internal set; }
        public string LinkedRequirementsFormName { get; internal set; }

        private InsuranceProviderLinkedRequirementsFormValueObject() { }

        /// <summary>
        /// Sets both fields as given; InsuranceProviderEntity.Create calls this only when its args
        /// carry a linked form.
        /// </summary>
        public static InsuranceProviderLinkedRequirementsFormValueObject Create(
            Guid linkedRequirementsFormtId
           , string linkedRequirementsFormName
           )
        {
            return new InsuranceProviderLinkedRequirementsFormValueObject()
            {
                LinkedRequirementsFormId = linkedRequirementsFormtId,
                LinkedRequirementsFormName = linkedRequirementsFormName,
            };
        }

        /// <summary>
        /// Both the id and the name take part in equality, in this order.
        /// </summary>
        protected override IEnumerable<object?> GetAtomicValues()
        {
            yield return LinkedRequirementsFormId;
            yield return LinkedRequirementsFormName;
        }
    }
}
