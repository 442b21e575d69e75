/*
 * Models a coverage plan as a multi-tenant, fully audited aggregate root. Create copies the scalar
 * settings from the args and wraps the nested references (parent, complementary and last
 * complementary price lists, currency, provider, requirements form) in their value objects.
 * Allowed branches and log entries live in private lists that only the internal methods change,
 * while the public properties expose them read-only. Branches are replaced as a whole, and logs
 * are only ever appended.
 */
using gardenor.lims.adminpanel.Args.CoveragePlan;
using System;
using System.Collections.Generic;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.CoveragePlan;

public class CoveragePlanEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties, IHasEntityVersion
{

    /// <summary>
    /// Create does not set this, so it stays null until code in this assembly assigns it through
    /// the internal setter.
    /// </summary>
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public bool Active { get; internal set; }
    public bool IsDefault { get; internal set; }
    public bool LockSynchronization { get; internal set; }
    public bool NotificationSkipped { get; internal set; }
    /// <summary>
    /// These limits are copied from the args with no range checks, so zero or negative values are
    /// stored as given.
    /// </summary>
    public int MaximumRequestLimitPerPatient { get; internal set; }
    public int MaximumCoverageLimitPerRequest { get; internal set; }
    public int MaximumCoverageLimitPatientPerMonth { get; internal set; }
    public int MaximumCoverageLimitPatientPerYear { get; internal set; }
    public int MaximumServicesNumber { get; internal set; }
    public bool LinkedRequirementsFormOverriden { get; internal set; }
    /// <summary>
    /// This is null when the args carry no form; LinkedRequirementsFormOverriden is copied
    /// separately and is not checked against it.
    /// </summary>
    public CoveragePlanLinkedRequirementsFormValueObject LinkedRequirementsForm { get; internal set; }
    public CoveragePlanPriceListValueObject ParentCoveragePlan { get; internal set; }
    public CoveragePlanPriceListValueObject ComplementaryCoveragePlan { get; internal set; }
    public CoveragePlanPriceListValueObject LastComplementaryCoveragePlan { get; internal set; }
    public CoveragePlanCurrencyValueObject Currency { get; internal set; }
    public CoveragePlanInsuranceProviderValueObject InsuranceProvider { get; internal set; }
    /// <summary>
    /// Returns the backing list itself, typed as read-only, so callers see every later change made
    /// through the internal methods below.
    /// </summary>
    public IReadOnlyCollection<CoveragePlanBranchValueObject> AllowedBranches => allowedBranches; 
    public IReadOnlyCollection<CoveragePlanLogValueObject> CoveragePlanLogs => coveragePlanLogs; 

    private readonly List<CoveragePlanBranchValueObject> allowedBranches = new();
    private readonly List<CoveragePlanLogValueObject> coveragePlanLogs = new();
    public int EntityVersion { get; internal set; }


    private CoveragePlanEntity(Guid id)
        : base(id)
    {
    }
    /// <summary>
    /// The three price-list references and the requirements form become null when the args leave
    /// them out. Currency and Provider are dereferenced directly, so the args must supply both or
    /// this throws NullReferenceException.
    /// </summary>
    public static CoveragePlanEntity Create(CreateCoveragePlanArgs args)
    {
        return new CoveragePlanEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            Active = args.Active,
            IsDefault = args.IsDefault,
            LockSynchronization = args.LockSynchronization,
            NotificationSkipped = args.NotificationSkipped,
            MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest,
            MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient,
            MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth,
            MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear,
            MaximumServicesNumber = args.MaximumServicesNumber,
            ParentCoveragePlan = args.ParentCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.ParentCoveragePlan),
            ComplementaryCoveragePlan = args.ComplementaryCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.ComplementaryCoveragePlan),
            LastComplementaryCoveragePlan = args.LastComplementaryCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.LastComplementaryCoveragePlan),
            Currency = CoveragePlanCurrencyValueObject.Create(args.Currency.Id, args.Currency.Code, args.Currency.Name),
            InsuranceProvider = CoveragePlanInsuranceProviderValueObject.Create(args.Provider.Id, args.Provider.Code, args.Provider.Name),
            LinkedRequirementsFormOverriden = args.LinkedRequirementsFormOverriden,
            LinkedRequirementsForm = args.LinkedRequirementsForm == null ? null : CoveragePlanLinkedRequirementsFormValueObject
                                    .Create(args.LinkedRequirementsForm.LinkedRequirementsFormId,
                                    args.LinkedRequirementsForm.LinkedRequirementsFormName)
        };
    }

    /// <summary>
    /// Sets only this plan's flag; nothing here changes other plans that may also be marked
    /// default.
    /// </summary>
    public void SetIsDefault(bool isDefault)
    {
        IsDefault = isDefault;
    }
    /// <summary>
    /// Replaces rather than appends: the list is cleared first, then filled from input with
    /// duplicates kept. Passing this entity's own AllowedBranches leaves the list empty, because
    /// the source is cleared before it is read.
    /// </summary>
    internal void AddCoveragePlanBranchesList(IReadOnlyCollection<CoveragePlanBranchValueObject> input)
    {
        allowedBranches.Clear();
        allowedBranches.AddRange(input);
    }
    /// <summary>
    /// Appends one entry; nothing here removes or deduplicates log entries.
    /// </summary>
    internal void AddCoveragePlanLog(CoveragePlanLogValueObject coveragePlanLog)
    {
        coveragePlanLogs.Add(coveragePlanLog);
    }
    /// <summary>
    /// Appends the whole batch after the existing entries; a null list makes List.AddRange throw
    /// ArgumentNullException.
    /// </summary>
    internal void AddCoveragePlanLogs(List<CoveragePlanLogValueObject> coveragePlanLogsValueObject)
    {
        coveragePlanLogs.AddRange(coveragePlanLogsValueObject);
    }
}
