/*
 * Wraps the country repository with a name-filtered query, direct access to the full queryable,
 * and writes that keep country names unique among all countries the repository returns. A clash
 * produces a failed result with a localized error rather than an exception. A successful update
 * publishes a local event with the country's id and name.
 */
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using static gardenor.lims.ICurrentUserExtension;
using gardenor.lims.adminpanel.LocalEventArgs.Country;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.Country;

public class CountryManager : DomainService, ICountryManager
{
    private readonly IRepository<CountryEntity, Guid> CountryRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    private IStringLocalizer<adminpanelResource> Localizer;
    public CountryManager(
        IRepository<CountryEntity, Guid> countryRepository,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IStringLocalizer<adminpanelResource> localizer)
    {
        CountryRepository = countryRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }
    public async Task<Result<CountryEntity>> GetAsync(Guid id)
    {
        // A missing id raises the repository's not-found exception rather than returning a failed
        // result.
        return Result.Ok(await CountryRepository.GetAsync(id,true));
    }
    public async Task<Result<IQueryable<CountryEntity>>> CreateFilteredQuery(string name = null)
    {
       // The filter trims and lowercases both sides and tests containment, so " lan" matches
       // "Poland". An empty string passes the null test and matches every country.
       var filteredQuery =  (await CountryRepository.GetQueryableAsync())
                  .WhereIf(name != null, r => r.CountryName.Trim().ToLower().Contains(name.Trim().ToLower()));
        return Result.Ok(filteredQuery);
    }
    /// <summary>
    /// Returns the unfiltered query, leaving filtering and execution to the caller.
    /// </summary>
    public async Task<IQueryable<CountryEntity>> GetQueryableAsync()
    {
        return await CountryRepository.GetQueryableAsync();
    }

    public async Task<Result<CountryEntity>> CreateAsync(CountryEntity entity)
    {
        // Unlike cities, country names are compared against all countries, not within a parent,
        // and the match is exact.
        if (await IsCountryNameExists(entity.CountryName))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Country", $"name '{entity.CountryName}'"]);
        await CountryRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<CountryEntity>> UpdateAsync(CountryEntity entity, string countryName = null)
    {
        // No check runs when the name is null or unchanged. Then the current name is kept.
        if (await NotValidCountryNameForUpdate(entity.CountryName, countryName))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Country", $"name '{countryName}'"]);

        entity.CountryName = countryName ?? entity.CountryName;

        var updatedEntity = await CountryRepository.UpdateAsync(entity);
        // Publishing happens only after a successful update.
        await PublishCountryUpdatedLocalEventAsync(updatedEntity);
        return Result.Ok(updatedEntity);
    }

    public async Task DeleteAsync(Guid id)
    {
        await CountryRepository.DeleteAsync(id);
    }

    private async Task<bool> IsCountryNameExists(string name)
    {
        return await CountryRepository.AnyAsync(x => x.CountryName == name);
    }

    /// <summary>
    /// True only when a different, non-null name is given and a country already has it. The lookup
    /// comes last, so it is skipped in the other cases.
    /// </summary>
    private async Task<bool> NotValidCountryNameForUpdate(string entityName, string name)
    {
        return name != null && entityName != name
            && await IsCountryNameExists(name);
    }

    private async Task PublishCountryUpdatedLocalEventAsync(CountryEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new CountryUpdatedLocalEto()
            {
                TenantId = CurrentTenant.Id ?? Guid.Empty,
                CountryId = entity.Id,
                CountryName = entity.CountryName,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });
        Logger.LogInformation("Country Updated Local Event In AdminPanel Module Published");
    }
}
