/*
 * Captures one log entry about an insurance provider. Create copies every field of
 * CreateInsuranceProviderLogArgs, including the inherited type, creator, time and description, and
 * adds the provider's id, name and code and the action taken. The entity appends these entries to
 * its log list.
 */
using System;
using System.Collections.Generic;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public class InsuranceProviderLogValueObject : LogValueObject
    {
        public Guid InsuranceProviderId { get; internal set; }
        public string InsuranceProviderName { get; internal set; }
        public string InsuranceProviderCode { get; internal set; }
        public InsuranceProviderLogActionEnum LogAction { get; internal set; }

        private InsuranceProviderLogValueObject() { }

        /// <summary>
        /// No field is checked or defaulted, so CreationTime is whatever the caller passes in.
        /// </summary>
        public static InsuranceProviderLogValueObject Create(Args.InsuranceProvider.CreateInsuranceProviderLogArgs args)
        {
            return new InsuranceProviderLogValueObject()
            {
                LogType = args.LogType,
                LogAction = args.LogAction,
                CreatorId = args.CreatorId,
                CreatorName = args.CreatorName,
                CreationTime = args.CreationTime,
                ActionDescription = args.ActionDescription,
                InsuranceProviderId = args.InsuranceProviderId,
                InsuranceProviderCode = args.InsuranceProviderCode,
                InsuranceProviderName = args.InsuranceProviderName,
            };
        }

        /// <summary>
        /// All nine fields are compared, including CreationTime, so two otherwise identical actions
        /// logged at different times stay distinct values.
        /// </summary>
        protected override IEnumerable<object?> GetAtomicValues()
        {
            yield return LogType;
            yield return LogAction;
            yield return CreatorId;
            yield return CreatorName;
            yield return CreationTime;
            yield return ActionDescription;
            yield return InsuranceProviderId;
            yield return InsuranceProviderName;
            yield return InsuranceProviderCode;
        }
    }
}
