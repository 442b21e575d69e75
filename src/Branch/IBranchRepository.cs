/*
 * Extends the generic branch repository with filtered queries for branches and their HIS locations
 * and testing units, with a direct update of a branch's additional info by id, and with an update
 * of branch region data from args.
 */
using Volo.Abp.Domain.Repositories;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Branch;
using gardenor.lims.adminpanel.Branch.TestingUnit;

namespace gardenor.lims.adminpanel.Branch;

public interface IBranchRepository : IRepository<BranchEntity, Guid>
{
    Task<IQueryable<BranchEntity>> CreateFilteredQueryAsync(BranchCreateFilteredQueryArgs args);
    Task<IQueryable<BranchHISLocationsEntity>> CreateHISLocationsFilteredQueryAsync(Guid branchId, string? name = null);
    Task<IQueryable<BranchTestingUnitEntity>> CreateTestingUnitsFilteredQueryAsync(Guid branchId, string? name = null);
    Task UpdateBranchAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);
    Task UpdateBranchRegionAsync(UpdateBranchRegionArgs args);
}
