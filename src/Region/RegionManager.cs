/*
 * Domain service for regions, each read with its city, state and country ids and names. Lookups
 * filter the repository query by one of those ids. Create and update reject a region name already
 * used in the same city. A region rename, and each bulk city, state or country name change,
 * publishes one RegionUpdatedLocalEto per affected region on the local event bus, carrying the
 * full name snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalEventArgs.Region;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.Region;

public class RegionManager : DomainService, IRegionManager, ITransientDependency
{
    private readonly IRegionRepository RegionRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    private IStringLocalizer<adminpanelResource> Localizer;

    public RegionManager(
        IRegionRepository regionRepository,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IStringLocalizer<adminpanelResource> localizer)
    {
        RegionRepository = regionRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }

    public async Task<Result<RegionEntity>> GetAsync(Guid id)
    {
        var result = await RegionRepository.GetAsync(id);

        return Result.Ok(result);
    }

    public async Task<Result<List<RegionEntity>>> GetAllByCityIdAsync(Guid id)
    {
        // ToList runs the query at once and gives an empty list when no region matches; the state
        // and country variants below work the same way.
        var query = (await RegionRepository.GetQueryableAsync()).Where(x => x.City.CityId == id);
        return Result.Ok(query.ToList());
    }

    public async Task<Result<List<RegionEntity>>> GetAllByStateIdAsync(Guid id)
    {
        var query = (await RegionRepository.GetQueryableAsync()).Where(x => x.State.StateId == id);
        return Result.Ok(query.ToList());
    }

    public async Task<Result<List<RegionEntity>>> GetAllByCountryIdAsync(Guid id)
    {
        var query = (await RegionRepository.GetQueryableAsync()).Where(x => x.Country.CountryId == id);
        return Result.Ok(query.ToList());
    }

    /// <summary>
    /// Unlike the GetAll methods, this returns a deferred query. A non-null regionName adds a
    /// trimmed, case-insensitive substring match: 'east' matches ' Eastgate '. An empty string
    /// matches every region in the city.
    /// </summary>
    public async Task<Result<IQueryable<RegionEntity>>> GetQueryableByCityIdAsync(Guid cityId, string? regionName = null)
    {
        var query = (await RegionRepository.GetQueryableAsync()).Where(x => x.City.CityId == cityId);
        var filteredQuery = query.WhereIf(
            regionName != null,
            r =>
                r.RegionName.Trim().ToLower().Contains(regionName!.Trim().ToLower())
        );
        return Result.Ok(filteredQuery);
    }
    public async Task<IQueryable<RegionEntity>> GetQueryableAsync()
    {
        return await RegionRepository.GetQueryableAsync();
    }

    public async Task<Result<RegionEntity>> CreateAsync(RegionEntity entity)
    {
        // The duplicate check is an exact name match limited to the entity's own city, so the same
        // name in another city is accepted.
        if (await IsRegionNameExists(entity.RegionName!, entity.City.CityId))
            return Result.Fail(Localizer[
                "ErrorCode:Adminpanel:410", "Region", $"name '{entity.RegionName}'"
            ]);

        await RegionRepository.InsertAsync(entity);

        return Result.Ok(entity);
    }

    public async Task<Result<RegionEntity>> UpdateAsync(RegionEntity entity, string? regionName = null)
    {
        // The check compares against the stored name before the rename is applied.
        if (await NotValidRegionNameForUpdate(entity.RegionName!, entity.City.CityId, regionName))
            return Result.Fail(Localizer[
                "ErrorCode:Adminpanel:410", "Region", $"name '{regionName}'"
            ]);

        entity.RegionName = regionName ?? entity.RegionName;
        // The event is published before the repository update is awaited, and it already carries
        // the new name.
        await PublishRegionUpdatedEvent(entity);
        return Result.Ok(await RegionRepository.UpdateAsync(entity));
    }

    public async Task<Result> UpdateRegionsCityNameAsync(Guid id, string? name)
    {
        // ToList materialises the returned regions once, and the loop then publishes their events
        // one at a time. The ! on name only silences the nullable warning; a null name is still
        // passed through.
        var entities = (await RegionRepository.UpdateRegionCityAsync(id, name!)).ToList();
        foreach (var entity in entities)
        {
            await PublishRegionUpdatedEvent(entity);
        }
        return Result.Ok();
    }

    public async Task<Result> UpdateRegionsStateNameAsync(Guid id, string? name)
    {
        // Same flow as the city variant, applied to the regions of the given state.
        var entities = (await RegionRepository.UpdateRegionStateAsync(id, name!)).ToList();
        foreach (var entity in entities)
        {
            await PublishRegionUpdatedEvent(entity);
        }
        return Result.Ok();
    }

    public async Task<Result> UpdateRegionsCountryNameAsync(Guid id, string? name)
    {
        // Same flow as the city variant, applied to the regions of the given country.
        var entities = (await RegionRepository.UpdateRegionCountryAsync(id, name!)).ToList();
        foreach (var entity in entities)
        {
            await PublishRegionUpdatedEvent(entity);
        }
        return Result.Ok();
    }

    public async Task DeleteAsync(Guid id)
    {
        await RegionRepository.DeleteAsync(id);
    }

    private async Task<bool> IsRegionNameExists(string name, Guid cityId)
    {
        // AnyAsync tests for existence without loading any rows.
        return await RegionRepository.AnyAsync(x => x.RegionName == name && x.City.CityId == cityId);
    }

    private async Task<bool> NotValidRegionNameForUpdate(string entityName, Guid cityId, string? name)
    {
        // This short-circuits in order. With a stored name of 'North', passing 'North' or null
        // returns false without a query. Passing 'South' returns true only if 'South' already
        // exists in that city.
        return name != null && entityName != name && await IsRegionNameExists(name, cityId);
    }

    private async Task PublishRegionUpdatedEvent(RegionEntity entity)
    {
        // The ! operators do not convert anything; any null name goes into the event unchanged.
        await LocalEventBus.PublishAsync(new RegionUpdatedLocalEto
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),

            RegionId = entity.Id,
            RegionName = entity.RegionName!,

            CityId = entity.City.CityId,
            CityName = entity.City.CityName!,

            StateId = entity.State.StateId,
            StateName = entity.State.StateName!,

            CountryId = entity.Country.CountryId,
            CountryName = entity.Country.CountryName!,

        });
        // Logger comes from the DomainService base class.
        Logger.LogInformation("Region Updated Event In Admin Panel Module Published");
    }
}
