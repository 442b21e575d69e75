/*
 * Models an insurance provider as a multi-tenant, audited aggregate root. Create turns a
 * CreateInsuranceProviderArgs into a new entity, builds the category, address and optional
 * requirements-form value objects from flat fields, and generates a portal password when none is
 * given. After creation, additional-info and log entries live in private lists that only the
 * entity's own methods change, while callers see them as read-only collections.
 */
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using gardenor.lims.adminpanel.Enums;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using System;
using System.Collections.Generic;

using System.Security.Cryptography;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Guids;

namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public class InsuranceProviderEntity : FullAuditedAggregateRoot<Guid>, IHasExtraProperties, IMultiTenant, IHasEntityVersion
    {
        /// <summary>
        /// Create does not assign TenantId, so it stays null unless something outside Create sets
        /// it.
        /// </summary>
        public Guid? TenantId { get; internal set; }
        public Guid? UserId { get; internal set; }

        public string Name { get; internal set; }
        public string Code { get; internal set; }
        public string PhoneNumber { get; internal set; }
        public bool IsActive { get; internal set; }
        public bool AutoRenewal { get; internal set; }
        public DateTime ContractStartDate { get; internal set; }
        public DateTime ContractExpireDate { get; internal set; }
        public PaymentTypeEnum PaymentType { get; internal set; }
        public string AddressLine { get; internal set; }
        public decimal VisitMinimumPaidPercentage { get; internal set; }
        public int MaximumServicesNumber { get; internal set; }
        public bool NotificationSkipped { get; internal set; }
        public bool PortalLoginAccess { get; internal set; }
        public string PortalLoginUserName { get; internal set; }
        public string PortalLoginPassword { get; internal set; }
        public int MaximumCoverageLimitPerRequest { get; internal set; }
        public int MaximumCoverageLimitPatientPerMonth { get; internal set; }
        public int MaximumCoverageLimitPatientPerYear { get; internal set; }
        public int MaximumRequestLimitPerPatient { get; internal set; }

        public InsuranceProviderCategoryValueObject ProviderCategory { get; internal set; } = null!;
        public InsuranceProviderAddressValueObject Address { get; internal set; } = null!;
        /// <summary>
        /// Stays null when the args carry no linked requirements form.
        /// </summary>
        public InsuranceProviderLinkedRequirementsFormValueObject? LinkedRequirementsForm { get; internal set; } = null!;

        /// <summary>
        /// The public AdditionalInfo property exposes this same list object typed as read-only, so
        /// changes made through the methods below are visible to anyone already holding it.
        /// </summary>
        private readonly List<InsuranceProviderAdditionalInfoValueObject> additionalInfo = new();
        public IReadOnlyCollection<InsuranceProviderAdditionalInfoValueObject> AdditionalInfo => additionalInfo;

        private readonly List<InsuranceProviderLogValueObject> insuranceProviderLogsList = new();
        public IReadOnlyCollection<InsuranceProviderLogValueObject> InsuranceProviderLogsList => insuranceProviderLogsList;

        public int EntityVersion { get; internal set; }

        private InsuranceProviderEntity() { }

        private InsuranceProviderEntity(Guid id) : base(id)
        {
        }

        public static InsuranceProviderEntity Create(CreateInsuranceProviderArgs args)
        {
            // PortalLoginPassword falls back to RandomString(6) when the args value is null, empty
            // or whitespace, which gives a seven-character value ending in an asterisk; any other
            // value is kept as given. LinkedRequirementsForm is created only when
            // args.LinkedRequirementsForm is not null.
            return new InsuranceProviderEntity(args.Id)
            {
                UserId = args.UserId,
                Name = args.Name,
                Code = args.Code,
                PhoneNumber = args.PhoneNumber,
                IsActive = args.IsActive,
                AutoRenewal = args.AutoRenewal,
                ContractStartDate = args.ContractStartDate,
                ContractExpireDate = args.ContractExpireDate,
                AddressLine = args.AddressLine,
                VisitMinimumPaidPercentage = args.VisitMinimumPaidPercentage,
                MaximumServicesNumber = args.MaximumServicesNumber,
                PortalLoginAccess = args.PortalLoginAccess,
                PortalLoginUserName = args.PortalLoginUserName,
                PortalLoginPassword = string.IsNullOrWhiteSpace(args.PortalLoginPassword) ? RandomString(6) : args.PortalLoginPassword,
                NotificationSkipped = args.NotificationSkipped,
                PaymentType = args.PaymentType,
                MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth,
                MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear,
                MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest,
                MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient,

                ProviderCategory = InsuranceProviderCategoryValueObject.Create(args.ProviderCategoryId, args.ProviderCategoryName),
                Address = InsuranceProviderAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName),
                LinkedRequirementsForm = args.LinkedRequirementsForm == null ? null : InsuranceProviderLinkedRequirementsFormValueObject.Create(args.LinkedRequirementsForm.LinkedRequirementsFormId, args.LinkedRequirementsForm.LinkedRequirementsFormName)
            };
        }

        public void AddInsuranceProviderAdditionalInfo(InsuranceProviderAdditionalInfoValueObject insuranceProviderAdditionalInfoValueObject)
        {
            // Appends without checking for duplicates, so an equal entry added twice appears
            // twice.
            this.additionalInfo.Add(insuranceProviderAdditionalInfoValueObject);
        }

        public void RemoveInsuranceProviderAdditionalInfo()
        {
            // Removes every entry at once.
            this.additionalInfo.Clear();
        }

        public void AddInsuranceProviderAdditionalInfoList(IReadOnlyCollection<InsuranceProviderAdditionalInfoValueObject> insuranceProviderAdditionalInfoList)
        {
            // Replaces rather than appends: the list is cleared first, so an empty argument leaves
            // no entries, and a null argument makes AddRange throw after the clear has already
            // run.
            this.additionalInfo.Clear();
            this.additionalInfo.AddRange(insuranceProviderAdditionalInfoList);
        }

        public void AddInsuranceProviderLog(InsuranceProviderLogValueObject insuranceProviderLog)
        {
            // Log entries are only ever appended; no member here removes them.
            insuranceProviderLogsList.Add(insuranceProviderLog);
        }

        /// <summary>
        /// Appends a list of logs to the entity's log children.
        /// </summary>
        public void AddInsuranceProviderLogs(List<InsuranceProviderLogValueObject> insuranceProviderLogs)
        {
            insuranceProviderLogsList.AddRange(insuranceProviderLogs);
        }

        /// <summary>
        /// produce a random alphanumeric string.
        /// </summary>
        static string RandomString(int length)
        {
            const string lower = "abcdefghijklmnopqrstuvwxyz";
            const string upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            const string digits = "0123456789";
            const string alphanumeric = lower + upper + digits;

            var result = new char[length];

            // The first three slots guarantee at least one lowercase letter, one uppercase letter
            // and one digit, so length must be at least 3 or these writes throw
            // IndexOutOfRangeException.
            result[0] = lower[RandomNumberGenerator.GetInt32(lower.Length)];
            result[1] = upper[RandomNumberGenerator.GetInt32(upper.Length)];
            result[2] = digits[RandomNumberGenerator.GetInt32(digits.Length)];

            // The remaining slots draw from all 62 characters; for length 6 that means three more
            // picks, at positions 3 to 5.
            for (int i = 3; i < length; i++)
            {
                result[i] = alphanumeric[RandomNumberGenerator.GetInt32(alphanumeric.Length)];
            }
            // The asterisk is added after the loop, so the result has length + 1 characters, for
            // example 6 generated plus the asterisk gives 7.
            return new string(result) + "*";
        }
    }
}
