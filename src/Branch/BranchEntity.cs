/*
 * Models a branch as a tenant-scoped, fully audited aggregate root. It holds its location, its
 * region, a default insurance provider and coverage plan, and five child collections. The factory
 * fills the scalar fields and the region from a creation args object. It then sends the provider
 * and plan through the same method used for later changes, so both pairs follow one rule. Each
 * collection is a private list exposed read-only. Callers change a list only through the Add and
 * Remove methods, some of which append and some of which replace the whole list.
 */
using gardenor.lims.adminpanel.Args.Branch;
using gardenor.lims.adminpanel.Branch.TestingUnit;
using System;
using System.Collections.Generic;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Branch;

public class BranchEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string BranchCode { get; internal set; }
    public long ValueGenerated { get; internal set; }
    public string Name { get; internal set; }
    public string Address { get; internal set; }
    public string Latitude { get; internal set; }
    public string Longitude { get; internal set; }
    public bool ActiveStatus { get; internal set; }
    public bool LinkToAllPricePlans { get; internal set; }
    public int EntityVersion { get; internal set; }
    public BranchRegionValueObject Region { get; internal set; }
    public BrancheDefaultCoveragePlanValueObject CoveragePlan { get; internal set; }
    public BrancheDefaultInsuranceProviderValueObject InsuranceProvider { get; internal set; }

    /// <summary>
    /// The backing lists are readonly references created once, so they are cleared and refilled in
    /// place and never reassigned.
    /// </summary>
    private readonly List<BranchAdditionalInfoValueObject> additionalInfo = new List<BranchAdditionalInfoValueObject>();
    private readonly List<BranchWorkingTimeValueObject> workingTimes = new List<BranchWorkingTimeValueObject>();
    private readonly List<BranchTestingUnitEntity> testingUnits = new List<BranchTestingUnitEntity>();
    private readonly List<BranchHISLocationsEntity> hisLocations = new List<BranchHISLocationsEntity>();
    private readonly List<BranchUserValueObject> branchUsers = new List<BranchUserValueObject>();

    public IReadOnlyCollection<BranchAdditionalInfoValueObject> AdditionalInfo => additionalInfo;
    public IReadOnlyCollection<BranchWorkingTimeValueObject> WorkingTimes => workingTimes;
    public IReadOnlyCollection<BranchTestingUnitEntity> TestingUnits => testingUnits;

    public IReadOnlyCollection<BranchHISLocationsEntity> HISLocations => hisLocations;
    public IReadOnlyCollection<BranchUserValueObject> BranchUsers => branchUsers;

    private BranchEntity()
    {

    }
    /// <summary>
    /// The id comes from the args and is not generated here, so the caller decides the branch's
    /// key.
    /// </summary>
    private BranchEntity(Guid id) : base(id)
    {

    }
    public static BranchEntity Create(CreateBranchArgs args)
    {
        var result = new BranchEntity(args.Id)
        {
            Name = args.Name,
            Address = args.Address,
            Latitude = args.Latitude,
            Longitude = args.Longitude,
            ActiveStatus = args.ActiveStatus,
            LinkToAllPricePlans = args.LinkToAllPricePlans,
            Region = BranchRegionValueObject.Create(args.RegionId, args.RegionName, args.StateName, args.CityName, args.CountryName),
        };
        // This runs after the initializer so the provider and plan get the all-or-nothing handling
        // of AddOrUpdatePricePlan instead of being set directly.
        result.AddOrUpdatePricePlan(args.InsuranceProviderId, args.InsuranceProviderName, args.CoveragePlanName, args.CoveragePlanId);
        return result;
    }

    /// <summary>
    /// Replaces rather than appends: the list is cleared first, so passing an empty collection
    /// leaves no working times, the same result as RemoveBranchWorkingTimes.
    /// </summary>
    public void AddBranchWorkingTimes(IReadOnlyCollection<BranchWorkingTimeValueObject> workingTimeslist)
    {
        workingTimes.Clear();
        workingTimes.AddRange(workingTimeslist);
    }

    public void RemoveBranchWorkingTimes()
    {
        workingTimes.Clear();
    }

    /// <summary>
    /// Appends one entry with no duplicate check. AddBranchAdditionalInfoList below replaces the
    /// whole list instead.
    /// </summary>
    public void AddBranchAdditionalInfo(BranchAdditionalInfoValueObject branchAdditionalInfoValueObject)
    {
        additionalInfo.Add(branchAdditionalInfoValueObject);
    }
    public void RemoveBranchAdditionalInfo()
    {
        additionalInfo.Clear();
    }
    public void AddBranchAdditionalInfoList(IReadOnlyCollection<BranchAdditionalInfoValueObject> branchAdditionalInfoList)
    {
        additionalInfo.Clear();
        additionalInfo.AddRange(branchAdditionalInfoList);
    }
    public void AddBranchTestingUnit(BranchTestingUnitEntity testingUnit)
    {
        testingUnits.Add(testingUnit);
    }
    /// <summary>
    /// List.Remove drops only the first item that compares equal and does nothing when there is
    /// none. The same holds for the HIS location and user removals.
    /// </summary>
    public void RemoveBranchTestingUnit(BranchTestingUnitEntity testingUnit)
    {
        testingUnits.Remove(testingUnit);
    }

    public void AddBranchHisLocation(BranchHISLocationsEntity hisLocation)
    {
        hisLocations.Add(hisLocation);
    }
    public void RemoveBranchHisLocation(BranchHISLocationsEntity hisLocation)
    {
        hisLocations.Remove(hisLocation);
    }

    public void AddBranchUser(BranchUserValueObject user)
    {
        branchUsers.Add(user);
    }
    public void RemoveBranchUser(BranchUserValueObject user)
    {
        branchUsers.Remove(user);
    }



    public void Deactivate()
    {
        ActiveStatus = false;
    }
    public void Activate()
    {
        ActiveStatus = true;
    }
    /// <summary>
    /// Both values are cleared first, so a call never keeps an old provider or plan. They are set
    /// only when both ids are present, and with either id missing the branch ends with neither.
    /// Null names become empty strings. Example: (id A, null, "Gold", id B) gives provider A named
    /// "" and plan B named "Gold". (id A, "X", "Gold", null) leaves both null.
    /// </summary>
    internal void AddOrUpdatePricePlan(Guid? insuranceProviderId, string insuranceProviderName, string coveragePlanName, Guid? coveragePlanId)
    {
        InsuranceProvider = null;
        CoveragePlan = null;
        if (insuranceProviderId.HasValue && coveragePlanId.HasValue)
        {

            InsuranceProvider = BrancheDefaultInsuranceProviderValueObject.Create(insuranceProviderId.Value, insuranceProviderName ?? string.Empty);
            CoveragePlan = BrancheDefaultCoveragePlanValueObject.Create(coveragePlanId.Value, coveragePlanName ?? string.Empty);
        }

    }
}
