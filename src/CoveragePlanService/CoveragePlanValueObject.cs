/*
 * Holds a coverage plan's id, code, name and LockSynchronization flag as a value object for the
 * coverage-plan-service side; code outside the class can create one only through Create.
 */
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlanService
{
    public class CoveragePlanValueObject : ValueObject
    {
        public Guid Id { get; internal set; }
        public string Code { get; internal set; }
        public string Name { get; internal set; }
        public bool LockSynchronization { get; internal set; }


        private CoveragePlanValueObject()
        { }

        public static CoveragePlanValueObject Create(CreateUpdateCoveragePlanValueObjectArgs args)
        {
            return new CoveragePlanValueObject()
            {
                Id = args.Id,
                Code = args.Code,
                Name = args.Name,
                LockSynchronization = args.LockSynchronization,
            };
        }

        /// <summary>
        /// LockSynchronization is not yielded, so two instances that differ only in that flag
        /// compare equal.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return Id;
            yield return Code;
            yield return Name;
        }
    }
}
