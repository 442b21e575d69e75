/*
 * Applies the branch rules on top of IBranchRepository. It creates branches with a generated
 * sequence number and code, updates them, and edits their child collections: working times,
 * testing units, HIS locations, additional info and users. Most edits receive or load a
 * BranchEntity, change it through the entity's own methods, then save the whole aggregate with
 * BranchRepository.UpdateAsync. Name and code uniqueness is checked through the repository before
 * inserts and renames. Depending on the method, a clash or a missing child is either returned as a
 * failed Result or thrown as an exception. Create and update publish local events after the
 * repository call, while activate and deactivate publish right after changing the entity.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Branch;
using gardenor.lims.adminpanel.Args.PricePlan;
using gardenor.lims.adminpanel.Args.WorkingTimes;
using gardenor.lims.adminpanel.Branch.TestingUnit;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.Branch;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.Branch
{
    public class BranchManager : DomainService , IBranchManager
    {
        /// <summary>
        /// CurrentUser supplies the tenant for the branch code check and the converted user carried
        /// in active-status events.
        /// </summary>
        private readonly IBranchRepository BranchRepository;
        private readonly ILocalEventBus LocalEventBus;
        private readonly IStringLocalizer<adminpanelResource> Localizer;
        private readonly ICurrentUser CurrentUser;
        public BranchManager(IBranchRepository branchRepository,
            ILocalEventBus localEventBus, IStringLocalizer<adminpanelResource> localizer
            , ICurrentUser currentUser)
        {
            BranchRepository = branchRepository;
            LocalEventBus = localEventBus;
            Localizer = localizer;
            CurrentUser = currentUser;
        }

        public async Task<Result<BranchEntity>> GetAsync(Guid id)
        {
            // The repository value is always wrapped in Ok, so no not-found failure is produced
            // here, and callers reading ValueOrDefault get exactly what the repository returned.
            return Result.Ok(await BranchRepository.GetAsync(id));
        }

        public async Task<Result<IQueryable<BranchEntity>>> CreateFilteredQueryAsync(BranchCreateFilteredQueryArgs args)
        {
            return Result.Ok(await BranchRepository.CreateFilteredQueryAsync(args));
        }

        public async Task<Result<BranchEntity>> CreateAsync(BranchEntity entity)
        {
            // A ValueGenerated of zero or less hands numbering to this method; a positive value is
            // kept together with the BranchCode the caller supplied.
            if (entity.ValueGenerated <= 0)
            {
                IQueryable<BranchEntity> query = await BranchRepository.GetQueryableAsync();
  
                // The next number is one more than the highest stored; with no branches
                // GetMaxValue gives 0, so the first branch gets 1.
                entity.ValueGenerated = GetMaxValue(query) + 1;
                string prefix = "BC";
                // D3 pads to at least three digits: 7 becomes "007", giving BC007, while 1234
                // stays "1234", giving BC1234.
                string numericPart = entity.ValueGenerated.ToString("D3"); 
                entity.BranchCode = prefix + numericPart;
            }

            // The code check runs only when the number is free, and either hit returns the same
            // failure naming the code; only IsBranchCodeExists adds the current tenant as a
            // filter.
            var alreadyExists = await BranchRepository.AnyAsync(x => x.ValueGenerated == entity.ValueGenerated);

            if (!alreadyExists)
                alreadyExists = await IsBranchCodeExists(entity.BranchCode);

            if (alreadyExists)
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Branch", $"code '{entity.BranchCode}'"]);

            // The name is checked after the code, so a request that clashes on both reports the
            // code.
            if (await IsBranchNameExistsAsync(entity.Name))
                return Result.Fail( Localizer["ErrorCode:Adminpanel:410", "Branch", $"name '{entity.Name}'"]);

            // The created event is published only after the insert, using the entity the
            // repository returned.
            var createdEntity = await BranchRepository.InsertAsync(entity);
            await PublishBranchCreatedEventAsync(createdEntity);

            return Result.Ok(createdEntity);
        }

        public async Task<Result<BranchEntity>> UpdateAsync(BranchEntity entity, UpdateBranchArgs args)
        {
            // The old name is kept before being overwritten, so the check below can tell an
            // unchanged name from a real rename.
            var currentName = entity.Name;
            // Each null argument keeps the current value, so args describe a partial update of the
            // branch and its Region.
            entity.Name = args.Name ?? entity.Name;
            entity.Address = args.Address ?? entity.Address;
            entity.Longitude = args.Longitude ?? entity.Longitude;
            entity.Latitude = args.Latitude ?? entity.Latitude;
            entity.ActiveStatus = args.ActiveStatus ?? entity.ActiveStatus;
            entity.LinkToAllPricePlans = args.LinkToAllPricePlans ?? entity.LinkToAllPricePlans;

            entity.Region.RegionId = args.RegionId ?? entity.Region.RegionId;
            entity.Region.RegionName = args.RegionName ?? entity.Region.RegionName;
            entity.Region.CityName = args.CityName ?? entity.Region.CityName;
            entity.Region.StateName = args.StateName ?? entity.Region.StateName;
            entity.Region.CountryName = args.CountryName ?? entity.Region.CountryName;

            // The price plan arguments are passed on even when null; AddOrUpdatePricePlan decides
            // how to treat them.
            entity.AddOrUpdatePricePlan(args.InsuranceProviderId, args.InsuranceProviderName, args.CoveragePlanName, args.CoveragePlanId);

            // Example: with current name North, args.Name North or null passes without a query,
            // and South fails only if some branch already has that name.
            if (await NotValidBranchNameForUpdateAsync(currentName, args.Name))
                return Result.Fail( Localizer["ErrorCode:Adminpanel:410", "Branch", $"name '{args.Name}'"]);

            var updatedEntity = await BranchRepository.UpdateAsync(entity);

            // Events follow the presence of an argument, not an actual change: sending the same
            // ActiveStatus again still publishes an active-changed event.
            if (args.Name != null)
            {
                await PublishBranchUpdatedEventAsync(entity);
            }

            if (args.ActiveStatus != null)
            {
                await PublishBranchActiveChangedEventAsync(entity);
            }

            return Result.Ok(updatedEntity);
        }

        public async Task DeactivateBranchAsync(BranchEntity entity)
        {
            // No repository call is made here; the entity is changed in memory and the event is
            // published at once.
            entity.Deactivate();
            await PublishBranchActiveChangedEventAsync(entity);
        }
        public async Task ActivateBranchAsync(BranchEntity entity)
        {
            entity.Activate();
            await PublishBranchActiveChangedEventAsync(entity);
        }

        public async Task<IQueryable<BranchEntity>> GetQueryableAsync()
        {
            return await BranchRepository.GetQueryableAsync();
        }

        /// <summary>
        /// The work is done by the repository, and the result is Ok unless that call throws.
        /// </summary>
        public async Task<Result> UpdateBranchRegionAsync(UpdateBranchRegionArgs args)
        {
            await BranchRepository.UpdateBranchRegionAsync(args);
            return Result.Ok();
        }

        public async Task<Result<BranchEntity>> AddWorkingTimesAsync(BranchEntity entity,AddWorkingTimesToBranchArgs args)
        {
            // Each requested day becomes a value object tagged with the branch id and code taken
            // from args, not from entity.
            var workingTimes = args.WorkingTimes
                .Select(x => BranchWorkingTimeValueObject.Create(args.BranchId, args.BranchCode,x.DayOfWeek,x.Opening,x.Closing)).ToList();

            entity.AddBranchWorkingTimes(workingTimes);
            return Result.Ok(await BranchRepository.UpdateAsync(entity));
        }

        public async Task RemoveWorkingTimesAsync(BranchEntity entity)
        {
            // This only clears the collection on the passed entity; nothing is saved in this
            // method.
            entity.RemoveBranchWorkingTimes();
        }

        public async Task<Result<IQueryable<BranchTestingUnitEntity>>> CreateTestingUnitsFilteredQueryAsync(Guid branchId,string? name = null)
        {
            return Result.Ok(await BranchRepository.CreateTestingUnitsFilteredQueryAsync(branchId, name));
        }

        public async Task<Result<BranchEntity>> AddTestingUnitAsync(Guid branchId, string testingUnitName, Dictionary<Guid,string>? testingUnitUser)
        {
            // A duplicate unit name is thrown as a UserFriendlyException rather than returned as a
            // failed Result, unlike CreateAsync.
            if (await ExistsTestingUnitNamAsync(testingUnitName, branchId)) 
                throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:410", "Branch Testing Unit", "Name"]);

            var branch = (await GetAsync(branchId)).ValueOrDefault;
            var testingUnit = BranchTestingUnitEntity.Create(branchId, testingUnitName);
            branch.AddBranchTestingUnit(testingUnit);
            // The unit is saved first, so that its users are bound to the Id it gets.
            await BranchRepository.UpdateAsync(branch);
            // A null dictionary becomes an empty list, which is still passed on; each entry
            // supplies the Guid and string given to Create along with the unit's Id.
            var testingUnitUserValueObjects = testingUnitUser == null ? Enumerable.Empty<BranchTestingUnitUserValueObject>().ToList() : testingUnitUser.Select(x => BranchTestingUnitUserValueObject.Create(testingUnit.Id,x.Key,x.Value)).ToList();
            testingUnit.AddEditTestingUnitUserList(testingUnitUserValueObjects);

            // The second save stores the user list now bound to the unit.
            return Result.Ok(await BranchRepository.UpdateAsync(branch));

        }

        public async Task<Result<BranchEntity>> UpdateTestingUnitAsync(Guid branchId,long id, string testingUnitName, Dictionary<Guid, string>? testingUnitUser)
        {
            var branch = (await GetAsync(branchId)).ValueOrDefault;
            // The unit is looked up only among the loaded branch's TestingUnits, so an id
            // belonging to another branch yields the not-found exception.
            var testingUnit = branch.TestingUnits.FirstOrDefault(x => x.Id == id);

            if (testingUnit == null)
            {
                throw new BusinessException(
                    code:
                    Localizer["ErrorCode:Adminpanel:414", "Branch Tesing Unit",
                        $"Id '{id}'"]);
            }
            // Passing id excludes this unit from the clash check, so keeping its current name is
            // not counted as a duplicate.
            if (await ExistsTestingUnitNamAsync(testingUnitName, branchId, id)) 
                throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:410", "Branch Testing Unit", "Name"]);

            // As when adding a unit, null means an empty list, which AddEditTestingUnitUserList
            // receives before the name is changed.
            var testingUnitUserValueObjects = testingUnitUser == null ? Enumerable.Empty<BranchTestingUnitUserValueObject>().ToList() : testingUnitUser.Select(x => BranchTestingUnitUserValueObject.Create(testingUnit.Id, x.Key, x.Value)).ToList();

            testingUnit.Name = testingUnitName;
            testingUnit.AddEditTestingUnitUserList(testingUnitUserValueObjects);

            return Result.Ok(await BranchRepository.UpdateAsync(branch));

        }

        public async Task<Result<BranchEntity>> RemoveTestingUnitAsync(Guid branchId, long id)
        {
            var branch = (await GetAsync(branchId)).ValueOrDefault;
            // Removal follows the same lookup as the update: a missing id throws before the branch
            // is touched.
            var testingUnit = branch.TestingUnits.FirstOrDefault(x => x.Id == id);
            if (testingUnit == null)
            {
                throw new BusinessException(
                    code:
                    Localizer["ErrorCode:Adminpanel:414", "Branch Tesing Unit",
                        $"Id '{id}'"]);
            }
            branch.RemoveBranchTestingUnit(testingUnit);
            return Result.Ok(await BranchRepository.UpdateAsync(branch));
        }

        public async Task<Result<BranchEntity>> AddHisLocationAsync(BranchEntity entity, string hisLocationName, PriorityEnum priority)
        {
            // The HIS location gets the branch Id; no name uniqueness check is made before adding
            // it.
            var hisLocation = BranchHISLocationsEntity.Create(entity.Id, hisLocationName, priority);

            entity.AddBranchHisLocation(hisLocation);
            return Result.Ok(await BranchRepository.UpdateAsync(entity));
        }

        public async Task<Result<BranchEntity>> UpdateBranchHISLocationAsync(BranchEntity entity,long id,
            string hisLocationName, PriorityEnum? priority)
        {
            // The name is required and replaces the stored one, while a null priority keeps the
            // stored priority.
            Check.NotNullOrWhiteSpace(hisLocationName, nameof(BranchHISLocationsEntity.HISLocationName));

            // The location is looked up only in the entity's own HISLocations; an unknown id
            // throws a BusinessException rather than returning a failed Result.
            var hisLocation = entity.HISLocations.FirstOrDefault(x => x.Id == id);

            if (hisLocation == null)
            {
                throw new BusinessException(
                    code:
                    Localizer["ErrorCode:Adminpanel:414", "Branch HIS Location",
                        $"Id '{id}'"]);
            }

            hisLocation.HISLocationName = hisLocationName;
            hisLocation.Priority = priority ?? hisLocation.Priority;

            return Result.Ok(await BranchRepository.UpdateAsync(entity));
        }

        public async Task<Result<BranchEntity>> RemoveHISLocationAsync(BranchEntity entity, long id)
        {
            var hisLocation = entity.HISLocations.FirstOrDefault(x => x.Id == id);

            if (hisLocation == null)
            {
                throw new BusinessException(
                    code:
                    Localizer["ErrorCode:Adminpanel:414", "Branch HIS Location",
                        $"Id '{id}'"]);
            }

            entity.RemoveBranchHisLocation(hisLocation);
            return Result.Ok(await BranchRepository.UpdateAsync(entity));
        }

        public async Task<Result<IQueryable<BranchHISLocationsEntity>>> CreateHISLocationsFilteredQueryAsync(Guid branchId, string? name = null)
        {
            return Result.Ok(await BranchRepository.CreateHISLocationsFilteredQueryAsync(branchId, name));
        }

        public async Task<Result<BranchEntity>> AddAdditionalInfoAsync(BranchEntity entity, AddAdditionalInfoToBranchArgs args)
        {
            // Each item is validated while the list is built, and ToList runs the whole projection
            // first, so one bad value throws before any info is added to the entity.
            var additionalInfo = args.AdditionalInfo
                .Select(x =>
                {
                    if (x.ValidationRegex != null)
                    {
                        // IsMatch succeeds on a match anywhere in the value unless the pattern is
                        // anchored: pattern \d+ accepts "ab1". A null regex skips the check
                        // entirely.
                        var isValid = Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, RegexOptions.IgnoreCase);
                        if (!isValid)
                        {
                            throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:413", x.AdditionalInfoTypeName], "ErrorCode:Adminpanel:413");
                        }
                    }
                   return BranchAdditionalInfoValueObject.Create(args.BranchId, args.BranchCode, x.AdditionalInfoTypeId, x.AdditionalInfoTypeName, x.AdditionalInfoValue, x.ValidationRegex,x.Obligatoriness);
                })
                .ToList();

             
            entity.AddBranchAdditionalInfoList(additionalInfo);
            return Result.Ok(await BranchRepository.UpdateAsync(entity));
        }


        public async Task<Result> UpdateAdditionalInfoAsync(Guid branchId, UpdateAdditionalInfoValueObjectArgs args)
        {
            // The whole update is done by the repository, keyed by branchId; no entity is loaded
            // here.
            await BranchRepository.UpdateBranchAdditionalInfoAsync(branchId, args);
            return Result.Ok();
        }

        public async Task RemoveAdditionalInfoAsync(BranchEntity entity)
        {
            entity.RemoveBranchAdditionalInfo();
        }

        public async Task<Result<BranchEntity>> AddBranchUserAsync(Guid branchId, Guid userId, string userName)
        {
            var branch = (await GetAsync(branchId)).ValueOrDefault;
            // Adding a user who is already linked does nothing: the method returns Ok with the
            // unchanged branch and makes no save.
            if (branch.BranchUsers.Any(x => x.UserId == userId))
            {
                return Result.Ok(branch);
            }
            var branchUser = BranchUserValueObject.Create(branchId, branch.BranchCode, userId, userName);
            branch.AddBranchUser(branchUser);
            return Result.Ok(await BranchRepository.UpdateAsync(branch));
        }

        public async Task<Result<BranchEntity>> RemoveBranhcUserAsync(BranchEntity entity, BranchUserValueObject user)
        {
            entity.RemoveBranchUser(user);
            return Result.Ok(await BranchRepository.UpdateAsync(entity));
        }
        public async Task RemoveBranhcUserWithUserIdAsync(Guid userId)
        {
            var query = await BranchRepository.GetQueryableAsync();

            // Every branch that lists the user is loaded, and the entry is removed from each in
            // memory; no UpdateAsync call follows in this method.
            var branchList = query.Where(x => x.BranchUsers.Any(y => y.UserId == userId)).ToList();

            foreach (var entity in branchList)
            {
                var branchUser = entity.BranchUsers.FirstOrDefault(x => x.UserId == userId);
                if (branchUser != null)
                {
                    entity.RemoveBranchUser(branchUser);
                }
            }
        }

        private async Task<bool> IsBranchNameExistsAsync(string name) 
            => await BranchRepository.AnyAsync(x => x.Name == name  );

        private async Task<bool> NotValidBranchNameForUpdateAsync(string entityName, string? name)
        {
            // A rename is checked only when a new name is given and differs from the old one;
            // otherwise the result is false without a query.
            var isNameTaken = (name != null) && (entityName != name);
            if (isNameTaken)
                isNameTaken = (await IsBranchNameExistsAsync(name));
            return isNameTaken;
        }

        private async Task<bool> IsBranchCodeExists(string code) 
            => await BranchRepository.AnyAsync(x => x.BranchCode == code && x.TenantId == CurrentUser.TenantId);

        private async Task PublishBranchCreatedEventAsync(BranchEntity entity)
        {
            // The event carries the tenant, id and name of the created branch.
            await LocalEventBus.PublishAsync(new BranchCreatedLocalEto
            {
                TenantId = entity.TenantId ?? Guid.Empty,
                BranchId = entity.Id,
                BranchName = entity.Name
            });

            Logger.LogInformation("Branch Created Event In AdminPanel Module Published");
        }
        private async Task PublishBranchUpdatedEventAsync(BranchEntity entity)
        {

            // The event carries the name, code and active status as they are after the update.
            await LocalEventBus.PublishAsync(new BranchUpdatedLocalEto
            {
                TenantId = entity.TenantId ?? Guid.Empty,
                BranchId = entity.Id,
                BranchName = entity.Name,
                BranchCode = entity.BranchCode,
                ActiveStatus = entity.ActiveStatus,
            });

            Logger.LogInformation("Branch Updated Event In AdminPanel Module Published");
        }

        private async Task PublishBranchActiveChangedEventAsync(BranchEntity entity)
        {
            // The event carries the branch's current ActiveStatus and the current user converted
            // by ToCustomCurrentUser.
            await LocalEventBus.PublishAsync(new BranchActiveChangedLocalEto
            {
                TenantId = entity.TenantId ?? Guid.Empty,
                BranchId = entity.Id,
                Active = entity.ActiveStatus,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });

            Logger.LogInformation("Branch Active Status Changed In AdminPanel Module Published");
        }

        private long GetMaxValue(IQueryable<BranchEntity> query)
        {
            // Max over an empty sequence of long throws, so the empty case returns 0 explicitly
            // and numbering starts at 1.
            if (!query.Any())
            {
                return 0;
            }
            return query.Max(x => x.ValueGenerated);
        }

        private async Task<bool> ExistsTestingUnitNamAsync(string name, Guid branchId, long? id = null)
        {
            if (id != null)
            {
                // Both sides are trimmed and lowercased, so " Lab A" matches "lab a". The search
                // spans all branches but keeps only units whose BranchId is the given branch, and
                // it leaves out the unit being renamed.
                return await BranchRepository.AnyAsync(b => b.TestingUnits.Any(o=> 
                                                                                  o.Name.Trim().ToLower() 
                                                                                  == 
                                                                                  name.Trim().ToLower() 
                                                                                  && 
                                                                                  o.BranchId == branchId 
                                                                                  && 
                                                                                  o.Id != id));

            }

            return await BranchRepository.AnyAsync(b => b.TestingUnits.Any(o => o.Name.Trim().ToLower() == name.Trim().ToLower() && o.BranchId == branchId));
        }
    }
}
