/*
 * Wraps the city repository with reads filtered by state or country, and with writes that keep
 * each city name unique within its country. A name clash returns a failed FluentResults value with
 * a localized error instead of throwing. After a successful update, a local event carries the
 * city's id, name, state and country to in-process handlers. Renames of state or country names on
 * cities are passed straight to the repository.
 */
using FluentResults;
using gardenor.lims.adminpanel.LocalEventArgs.City;
using gardenor.lims.adminpanel.Localization;
using static gardenor.lims.ICurrentUserExtension;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.City;

public class CityManager : DomainService, ICityManager
{
    private readonly ICityRepository CityRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    private IStringLocalizer<adminpanelResource> Localizer;
    public CityManager(
        ICityRepository cityRepository,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IStringLocalizer<adminpanelResource> localizer)
    {
        CityRepository = cityRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }

    public async Task<Result<CityEntity>> GetAsync(Guid id)
    {
        // The second argument is includeDetails. A missing id raises the repository's not-found
        // exception rather than returning a failed result.
        return Result.Ok(await CityRepository.GetAsync(id, true));
    }

    public async Task<Result<List<CityEntity>>> GetAllByStateIdAsync(Guid id)
    {
        // ToList runs the query at once, so every matching city is loaded into memory.
        return Result.Ok((await CityRepository.GetQueryableAsync())
                  .Where(x => x.State.StateId == id)
                  .ToList());
    }

    public async Task<Result<List<CityEntity>>> GetAllByCountryIdAsync(Guid id)
    {
        return Result.Ok((await CityRepository.GetQueryableAsync())
                  .Where(x => x.Country.CountryId == id)
                  .ToList());
    }

    public async Task<Result<IQueryable<CityEntity>>> GetQueryableByStateIdAsync(Guid stateId, string cityName = null)
    {
        // Unlike the list methods, this query is returned without being run, so callers can page
        // or sort it. A non-null name filter trims and lowercases both sides and matches a
        // substring, so " spr " finds "Springfield". An empty string passes the null test and
        // matches every city.
        var filteredQuery =  (await CityRepository.GetQueryableAsync())
            .Where(x => x.State.StateId == stateId)
            .WhereIf(cityName != null, r => r.CityName.Trim().ToLower().Contains(cityName.Trim().ToLower()));
        return Result.Ok(filteredQuery);
    }

    public async Task<Result<CityEntity>> CreateAsync(CityEntity entity)
    {
        // Compares the exact name within the entity's own country only, so the same name in
        // another country is allowed.
        if (await IsCityNameExists(entity.CityName, entity.Country.CountryId))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "City", $"name '{entity.CityName}'"]);
        await CityRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<CityEntity>> UpdateAsync(CityEntity entity, string cityName = null)
    {
        // This check must read entity.CityName before the assignment below overwrites it. In the
        // other order the old and new names would always be equal and the clash check would never
        // run.
        if (await NotValidCityNameForUpdate(entity.CityName, entity.Country.CountryId, cityName))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "City", $"name '{cityName}'"]);

        entity.CityName = cityName ?? entity.CityName;

        var updatedEntity = await CityRepository.UpdateAsync(entity);
        await PublishCityUpdatedEvent(updatedEntity);
        return Result.Ok(updatedEntity);
    }
    public async Task<Result> UpdateCitiesStateNameAsync(Guid id, string name)
    {
        await CityRepository.UpdateCityStateAsync(id, name);
        return Result.Ok();
    }
    public async Task<Result> UpdateCitiesCountryNameAsync(Guid id, string name)
    {
        await CityRepository.UpdateCityCountryAsync(id, name);
        return Result.Ok();
    }

    public async Task DeleteAsync(Guid id)
    {
        await CityRepository.DeleteAsync(id);
    }

    private async Task<bool> IsCityNameExists(string name, Guid countryId)
    {
        return await CityRepository.AnyAsync(x => x.CityName == name && x.Country.CountryId == countryId);
    }

    /// <summary>
    /// Returns false when no new name is given or the name is unchanged, so the repository lookup
    /// is skipped in those cases.
    /// </summary>
    private async Task<bool> NotValidCityNameForUpdate(string entityName, Guid countryId, string name)
    {
        return name != null && entityName != name
            && await IsCityNameExists(name, countryId);
    }
    private async Task PublishCityUpdatedEvent(CityEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new CityUpdatedLocalEto()
            {
                TenantId = entity.TenantId ?? Guid.Empty,
                CityId = entity.Id,
                CityName = entity.CityName,
                StateId = entity.State.StateId,
                StateName = entity.State.StateName,
                CountryId = entity.Country.CountryId,
                CountryName = entity.Country.CountryName,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });
        Logger.LogInformation("City Updated Event In AdminPanel Module Published");
    }
}
