/*
 * Declares the domain contract for branches and the collections they own: HIS locations, testing
 * units, additional info, working times and users. Most methods that change a branch take the
 * loaded branch entity and return it in a Result, while the testing-unit methods and
 * AddBranchUserAsync take a branch id instead. HIS locations and testing units are addressed by
 * long ids within a branch, and each has a query filtered by branch id and an optional name.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Branch;
using gardenor.lims.adminpanel.Branch.TestingUnit;
using gardenor.lims.adminpanel.Enums;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Branch;

public interface IBranchManager : IDomainService
{
    Task<Result<BranchEntity>> GetAsync(Guid id);
    Task<Result<BranchEntity>> CreateAsync(BranchEntity entity);
    Task<Result<BranchEntity>> UpdateAsync(BranchEntity entity, UpdateBranchArgs args);
    Task<IQueryable<BranchEntity>> GetQueryableAsync();
    Task<Result<IQueryable<BranchEntity>>> CreateFilteredQueryAsync(BranchCreateFilteredQueryArgs args);
    Task DeactivateBranchAsync(BranchEntity entity);
    Task ActivateBranchAsync(BranchEntity entity);
    Task<Result> UpdateBranchRegionAsync(UpdateBranchRegionArgs args);
    Task<Result<IQueryable<BranchHISLocationsEntity>>> CreateHISLocationsFilteredQueryAsync(Guid branchId, string? name = null);
    Task<Result<BranchEntity>> AddHisLocationAsync(BranchEntity entity, string hisLocationName, PriorityEnum priority);
    /// <summary>
    /// Priority is nullable here, while AddHisLocationAsync requires one.
    /// </summary>
    Task<Result<BranchEntity>> UpdateBranchHISLocationAsync(BranchEntity entity, long id, string hisLocationName, PriorityEnum? priority);
    Task<Result<BranchEntity>> RemoveHISLocationAsync(BranchEntity entity, long id);
    Task<Result<BranchEntity>> AddAdditionalInfoAsync(BranchEntity entity, AddAdditionalInfoToBranchArgs args);
    /// <summary>
    /// Takes a branch id instead of a loaded entity and returns a plain Result with no entity.
    /// </summary>
    Task<Result> UpdateAdditionalInfoAsync(Guid branchId, UpdateAdditionalInfoValueObjectArgs args);
    Task RemoveAdditionalInfoAsync(BranchEntity entity);
    Task<Result<IQueryable<BranchTestingUnitEntity>>> CreateTestingUnitsFilteredQueryAsync(Guid branchId, string? name = null);
    /// <summary>
    /// Testing unit users are passed as a map from user id to a string.
    /// </summary>
    Task<Result<BranchEntity>> AddTestingUnitAsync(Guid branchId, string testingUnitName, Dictionary<Guid, string> testingUnitUser);
    Task<Result<BranchEntity>> UpdateTestingUnitAsync(Guid branchId, long id, string testingUnitName, Dictionary<Guid, string> testingUnitUser);
    Task<Result<BranchEntity>> RemoveTestingUnitAsync(Guid branchId, long id);
    Task<Result<BranchEntity>> AddWorkingTimesAsync(BranchEntity entity, AddWorkingTimesToBranchArgs args);
    Task RemoveWorkingTimesAsync(BranchEntity entity);
    Task<Result<BranchEntity>> AddBranchUserAsync(Guid branchId, Guid userId, string userName);
    Task<Result<BranchEntity>> RemoveBranhcUserAsync(BranchEntity entity, BranchUserValueObject user);
    Task RemoveBranhcUserWithUserIdAsync(Guid userId);
}
