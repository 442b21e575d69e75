/*
 * Domain service over the referring facility repository, wrapping most results in a FluentResults
 * Result. Reads and filters hand back deferred queries that callers enumerate themselves.
 * CreateAsync checks only for a null name before inserting. UpdateAsync expects an entity that is
 * already loaded, for example through GetAsync, copies only the non-null fields from the args, and
 * then persists it.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.ReferringFacility;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.ReferringFacility;

public class ReferringFacilityManager : DomainService,IReferringFacilityManager, ITransientDependency
{
	IReferringFacilityRepository _referringFacilityRepository;
    private IStringLocalizer<adminpanelResource> Localizer;
    public ReferringFacilityManager(IReferringFacilityRepository referringFacilityRepository, IStringLocalizer<adminpanelResource> localizer)
    {
        _referringFacilityRepository = referringFacilityRepository;
        Localizer = localizer;
    }
    public async Task<Result<ReferringFacilityEntity>> GetAsync(Guid id)
    {
        // The Result is always Ok here; a missing id is handled inside the repository call, not
        // reported as a failed Result.
        var referringFacility = await _referringFacilityRepository.GetAsync(id);

        return Result.Ok(referringFacility);
    }
    public async Task<IQueryable<ReferringFacilityEntity>> GetQueryableAsync()
    {
        return await _referringFacilityRepository.GetQueryableAsync();
    }
    public async Task<Result<IQueryable<ReferringFacilityEntity>>> CreateFilteredQuery(ReferringFacilityCreateFilteredQueryArgs args)
    {
        var query = await _referringFacilityRepository.GetQueryableAsync();

        // Each WhereIf adds its clause only when its condition holds, so empty args return the
        // unfiltered query. Name and address match as a case-insensitive substring after trimming
        // both sides; for example ' North ' becomes 'north' and matches 'Northside Clinic'. A null
        // IsActive adds no active filter.
        var filteredQuery = query.WhereIf(
                !string.IsNullOrWhiteSpace(args.Name),
                s => s.Name.Trim().ToLower().Contains(args.Name.Trim().ToLower())
            )
            .WhereIf(
                !string.IsNullOrWhiteSpace(args.Address),
                s => s.Address.Trim().ToLower().Contains(args.Address.Trim().ToLower()))
            .WhereIf(
                args.IsActive is bool,
                s => s.IsActive == args.IsActive
            );
        return Result.Ok(filteredQuery);
    }

    public async Task<Result<ReferringFacilityEntity>> CreateAsync(ReferringFacilityEntity referringFacility)
    {
        // Only null is rejected, so an empty or whitespace name is still inserted. The
        // interpolated null name makes the message detail read just 'Name:'.
        if (referringFacility.Name is null)
        {
            return Result.Fail(Localizer[
               "ErrorCode:Adminpanel:412", "ReferringFacility", $"Name:{referringFacility.Name}"
           ]);
        }

        // The returned instance is the one the repository hands back after the insert.
        referringFacility = await _referringFacilityRepository.InsertAsync(referringFacility);
        return Result.Ok(referringFacility);
    }
    public async Task<Result<IQueryable<ReferringFacilityEntity>>> GetAllAsync()
    {
        var result = await _referringFacilityRepository.GetQueryableAsync();
        return Result.Ok(result);
    }


    public async Task<Result<ReferringFacilityEntity>> UpdateAsync(ReferringFacilityEntity entity,UpdateReferringFacilityArgs args)
    {
        // Each field falls back to its current value when the arg is null, so this method cannot
        // clear a field to null.
        entity.Name = args.Name ?? entity.Name;
        entity.Address = args.Address ?? entity.Address;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        ReferringFacilityEntity updatedEntity = await _referringFacilityRepository.UpdateAsync(entity);
        return Result.Ok(updatedEntity);
    }

    public async Task DeleteAsync(Guid id)
    {
        await _referringFacilityRepository.DeleteAsync(id);
    }
}
