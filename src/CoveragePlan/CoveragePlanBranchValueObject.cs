/*
 * Holds one branch's link to a coverage plan as a value object. Create copies each field from the
 * args, and the ABP ValueObject base compares instances by the values listed in GetAtomicValues.
 * CoveragePlanEntity keeps these as its allowed branches and replaces that list as a whole.
 */
using gardenor.lims.adminpanel.Args.CoveragePlan;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlan
{
    public class CoveragePlanBranchValueObject : ValueObject
    {
        public Guid CoveragePlanId { get; internal set; }
        public string CoveragePlanCode { get; internal set; }
        public Guid BranchId { get; internal set; }
        public string BranchCode { get; internal set; }
        public string BranchName { get; internal set; }
        /// <summary>
        /// Create always overwrites this with args.BranchActive, so the true default only holds for
        /// an instance made through the private constructor without Create.
        /// </summary>
        public bool BranchActive { get; internal set; } = true;
        private CoveragePlanBranchValueObject() { }

        public static CoveragePlanBranchValueObject Create(CreateCoveragePlanBranchValueObjectArgs args)
        {
            return new CoveragePlanBranchValueObject()
            {
                CoveragePlanId = args.CoveragePlanId,
                CoveragePlanCode = args.CoveragePlanCode,
                BranchId = args.BranchId,
                BranchCode = args.BranchCode,
                BranchName = args.BranchName,
                BranchActive = args.BranchActive
            };
        }

        /// <summary>
        /// All six properties take part in equality, so two links that differ only in BranchActive
        /// are different values.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return CoveragePlanId;
            yield return CoveragePlanCode;
            yield return BranchId;
            yield return BranchCode;
            yield return BranchName;
            yield return BranchActive;
        }
    }
}
