/*
 * Describes a service as seen by a coverage plan: its id, codes, name, type, and its printable,
 * profile and active flags, copied from the args in Create. The argument names differ from the
 * property names: ServiceId, ServiceCode, ServiceName and ServiceHisCode fill Id, Code, Name and
 * HISCode.
 */
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using gardenor.lims.adminpanel.Enums;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlanService
{
    public class CoveragePlanServiceValueObject : ValueObject
    {
        public Guid Id { get; internal set; }
        public string HISCode { get; internal set; }
        public string Code { get; internal set; }
        public string Name { get; internal set; }
        public ServiceTypeEnum ServiceType { get; internal set; }
        public bool IsPrintable { get; internal set; }
        public bool IsProfile { get; internal set; }
        public bool IsActive { get; internal set; }
        private CoveragePlanServiceValueObject()
        { }

        public static CoveragePlanServiceValueObject Create(CreateUpdateCoveragePlanServiceValueObjectArgs args)
        {
            return new CoveragePlanServiceValueObject()
            {
                Id = args.ServiceId,
                Code = args.ServiceCode,
                Name = args.ServiceName,
                HISCode = args.ServiceHisCode,
                ServiceType = args.ServiceType,
                IsPrintable = args.IsPrintable,
                IsProfile = args.IsProfile,
                IsActive = args.IsActive,
            };
        }

        /// <summary>
        /// Equality compares seven values. ServiceType is not yielded, so two services that differ
        /// only in type compare equal.
        /// </summary>
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return Id;
            yield return Code;
            yield return HISCode;
            yield return Name;
            yield return IsPrintable;
            yield return IsProfile;
            yield return IsActive;
        }
    }
}
