/*
 * Records one audit entry about a change to a coverage plan: the plan's identity, the action, an
 * optional service, and the changed, old and updated values as strings. Create copies these along
 * with the log fields inherited from LogValueObject. CoveragePlanEntity appends these entries to
 * its log list one at a time or in batches.
 */
using gardenor.lims.adminpanel.Args.CoveragePlan;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Shared;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlan
{
    public class CoveragePlanLogValueObject : LogValueObject
    {

        public Guid CoveragePlanId { get; internal set; }
        public string CoveragePlanCode { get; internal set; }
        public string CoveragePlanName { get; internal set; }
        public CoveragePlanLogActionEnum Action { get; internal set; }
        /// <summary>
        /// Nullable; Create copies whatever the args hold, so an entry without a service keeps null
        /// here.
        /// </summary>
        public Guid? ServiceId { get; internal set; }
        public string ServiceHISCode { get; internal set; }
        public string ServiceCode { get; internal set; }
        public string ServiceName { get; internal set; }
        /// <summary>
        /// The three value fields are plain strings, so any non-text value must be formatted by the
        /// caller before it reaches Create.
        /// </summary>
        public string ChangedValue { get; internal set; }
        public string OldValue { get; internal set; }
        public string UpdatedValue { get; internal set; }

        /// <summary>
        /// LogType, CreatorId, CreatorName, CreationTime and ActionDescription are declared on
        /// LogValueObject but assigned here; CreationTime comes from the args, not from the clock.
        /// </summary>
        public static CoveragePlanLogValueObject Create(CreateCoveragePlanLogArgs args)
        {
            return new CoveragePlanLogValueObject()
            {
                CoveragePlanId = args.CoveragePlanId,
                CoveragePlanCode = args.CoveragePlanCode,
                CoveragePlanName = args.CoveragePlanName,
                Action = args.Action,
                ServiceId = args.ServiceId,
                ServiceHISCode = args.ServiceHISCode,
                ServiceCode = args.ServiceCode,
                ServiceName = args.ServiceName,
                ChangedValue = args.ChangedValue,
                OldValue = args.OldValue,
                UpdatedValue = args.UpdatedValue,
                LogType = args.LogType,
                CreatorId = args.CreatorId,
                CreatorName = args.CreatorName,
                CreationTime = args.CreationTime,
                ActionDescription = args.ActionDescription
            };
        }

        /// <summary>
        /// Only the eleven fields declared in this class are yielded; the inherited log fields set
        /// in Create are not among them, so they play no part in comparisons that use these values.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return CoveragePlanId;
            yield return CoveragePlanCode;
            yield return CoveragePlanName;
            yield return Action;
            yield return ServiceId;
            yield return ServiceHISCode;
            yield return ServiceCode;
            yield return ServiceName;
            yield return ChangedValue;
            yield return OldValue;
            yield return UpdatedValue;
        }
    }
}
