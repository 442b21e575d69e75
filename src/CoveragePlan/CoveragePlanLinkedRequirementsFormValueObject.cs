/*
 * Stores a reference to a requirements form by id and name for a coverage plan;
 * CoveragePlanEntity.Create builds one only when the args carry a form, and otherwise the plan
 * holds null.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlan
{
    public class CoveragePlanLinkedRequirementsFormValueObject : ValueObject
    {
        public Guid LinkedRequirementsFormId { get; internal set; }
        public string LinkedRequirementsFormName { get; internal set; }

        private CoveragePlanLinkedRequirementsFormValueObject() { }
        public static CoveragePlanLinkedRequirementsFormValueObject Create(Guid linkedRequirementsFormtId, string linkedRequirementsFormName)
        {
            return new CoveragePlanLinkedRequirementsFormValueObject()
            {
                LinkedRequirementsFormId = linkedRequirementsFormtId,
                LinkedRequirementsFormName = linkedRequirementsFormName,
            };
        }

        /// <summary>
        /// Both the id and the name decide equality, so a renamed form is a different value.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return LinkedRequirementsFormId;
            yield return LinkedRequirementsFormName;
        }
    }
}
