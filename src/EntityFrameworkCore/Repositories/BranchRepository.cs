/*
 * Branch repository on EF Core. The query builders return deferred IQueryables that filter
 * branches or flatten one branch's HIS locations or testing units. The update methods load tracked
 * branches, change them in memory and save at once.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Branch;
using gardenor.lims.adminpanel.Branch;
using gardenor.lims.adminpanel.Branch.TestingUnit;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class BranchRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, BranchEntity, Guid>(dbContextProvider), IBranchRepository
{
    /// <summary>Name is a trimmed, case-insensitive part of the branch name.</summary>
    public async Task<IQueryable<BranchEntity>> CreateFilteredQueryAsync(BranchCreateFilteredQueryArgs args)
        => (await GetQueryableAsync())
            .WhereIf(!args.Name.IsNullOrWhiteSpace(), x => x.Name.ToLower().Contains(args.Name.Trim().ToLower()))
            .WhereIf(args.ActiveStatus.HasValue, x => x.ActiveStatus == args.ActiveStatus);

    /// <summary>
    /// An unknown branchId gives an empty query; the name input is trimmed and lowercased, while
    /// the stored name is only lowercased.
    /// </summary>
    public async Task<IQueryable<BranchHISLocationsEntity>> CreateHISLocationsFilteredQueryAsync(Guid branchId, string? name = null)
        => (await GetQueryableAsync()).Where(x => x.Id == branchId).SelectMany(x => x.HISLocations)
            .WhereIf(!name.IsNullOrWhiteSpace(), x => x.HISLocationName.ToLower().Contains(name.Trim().ToLower()));

    /// <summary>
    /// Same shape as the HIS-location query, matching on the testing unit's Name.
    /// </summary>
    public async Task<IQueryable<BranchTestingUnitEntity>> CreateTestingUnitsFilteredQueryAsync(Guid branchId, string? name = null)
        => (await GetQueryableAsync()).Where(x => x.Id == branchId).SelectMany(x => x.TestingUnits)
            .WhereIf(!name.IsNullOrWhiteSpace(), x => x.Name.ToLower().Contains(name.Trim().ToLower()));

    /// <summary>Rewrites the type data of the branch's entries of that additional-info type.</summary>
    public async Task UpdateBranchAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        // Loads the branch with its details; a missing id throws from the base repository.
        var branch = await GetAsync(id);
        // Builds a full replacement list. Entries of another type stay as they are. Entries of the
        // matching type are rebuilt, keeping branch id, code and stored value but taking name,
        // regex and obligatoriness from args.
        branch.AddBranchAdditionalInfoList(branch.AdditionalInfo.Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x
            : BranchAdditionalInfoValueObject.Create(x.BranchId, x.BranchCode, x.AdditionalInfoTypeId, args.AdditionalInfoTypeName,
                x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness)).ToList());
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>Rewrites the copied names on every branch of the region with this id.</summary>
    public async Task UpdateBranchRegionAsync(UpdateBranchRegionArgs args)
    {
        // The load is tracked, so the in-place edits below are what SaveChangesAsync writes.
        var branches = await (await GetQueryableAsync()).Where(x => x.Region.RegionId == args.RegionId).ToListAsync();
        branches.ForEach(x =>
        {
            x.Region.RegionName = args.RegionName;
            x.Region.CityName = args.CityName;
            x.Region.StateName = args.StateName;
            x.Region.CountryName = args.CountryName;
        });
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
