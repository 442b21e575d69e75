/*
 * Wraps the state repository with lookups by id or country, deletion, and creation and renaming
 * that reject a name already used in the same country. Name clashes come back as failed
 * FluentResults rather than as exceptions. A successful update is saved and then announced on the
 * local event bus with the stored values and the calling user.
 */
using gardenor.lims.adminpanel.LocalEventArgs.State;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using gardenor.lims.adminpanel.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.MultiTenancy;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.State;

public class StateManager : DomainService, IStateManager
{
    private readonly IStateRepository StateRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    private IStringLocalizer<adminpanelResource> Localizer { set; get; }

    public StateManager(IStateRepository stateRepository, ILocalEventBus localEventBus, ICurrentUser currentUser, IStringLocalizer<adminpanelResource> localizer)
    {
        StateRepository = stateRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }
    public async Task<Result<StateEntity>> GetAsync(Guid id)
    {
        // ABP's GetAsync throws for an unknown id, so a missing state surfaces as an exception,
        // not as a failed result.
        var entity = await StateRepository.GetAsync(id);
        return Result.Ok(entity);
    }
    public async Task<Result<List<StateEntity>>> GetAllByCountryIdAsync(Guid id)
    {
        // Runs the query at once with ToList, unlike the next method, which hands back the query
        // without running it.
        var filteredQuery = (await StateRepository.GetQueryableAsync()).Where(x => x.Country.CountryId == id).ToList();
        return Result.Ok(filteredQuery);
    }
    public async Task<Result<IQueryable<StateEntity>>> GetQueryableByCountryIdAsync(Guid countryId, string? stateName = null)
    {
        var queryable = (await StateRepository.GetQueryableAsync()).Where(x => x.Country.CountryId == countryId);
        // The name filter applies only when stateName is given. Both sides are trimmed and
        // lower-cased, so "  oh " matches "Ohio".
        var filteredQuery = queryable.WhereIf(stateName != null, r => r.StateName.Trim().ToLower().Contains(stateName.Trim().ToLower()));

        return Result.Ok(filteredQuery);
    }

    public async Task<Result<StateEntity?>> CreateAsync(StateEntity entity)
    {
        // A clash is an exact name match among states of the same country, so the same name under
        // another country is accepted.
        if (await IsStateNameExists(entity.StateName, entity.Country.CountryId))
            return Result.Fail<StateEntity>(Localizer["ErrorCode:Adminpanel:410", "State", $"name '{entity.StateName}'"]);

        await StateRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }
    public async Task<Result<StateEntity?>> UpdateAsync(StateEntity entity, string? stateName = null)
    {
        // The check compares the stored name with the requested one, so keeping the current name
        // or passing null skips the lookup.
        if (await NotValidStateNameForUpdate(entity.StateName, entity.Country.CountryId, stateName))
            return Result.Fail<StateEntity>(Localizer["ErrorCode:Adminpanel:410", "State", $"name '{stateName}'"]);

        entity.StateName = stateName ?? entity.StateName;

        var updatedEntity = await StateRepository.UpdateAsync(entity);

        await PublishStateUpdatedEvent(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    public async Task<Result> UpdateStatesCountryNameAsync(Guid id, string name)
    {
        await StateRepository.UpdateStateCountryAsync(id, name);

        return Result.Ok();
    }

    
    

    public async Task DeleteAsync(Guid id)
    {

        await StateRepository.DeleteAsync(id);
    }

    private async Task<bool> IsStateNameExists(string name, Guid countryId)
    {

        return await StateRepository.AnyAsync(x => x.StateName == name && x.Country.CountryId == countryId);
    }

    private async Task<bool> NotValidStateNameForUpdate(string entityName, Guid countryId, string? name)
    {
        // Only a non-null name that differs from the stored one needs a query. For example, "Ohio"
        // to "Iowa" queries, while "Ohio" to "Ohio" returns false at once.
        var result = name != null && entityName != name;

        if (result)
            result = await IsStateNameExists(name, countryId);

        return result;
    }

     private async Task PublishStateUpdatedEvent(StateEntity entity)
    {
        // A state with no tenant is sent with Guid.Empty as its tenant id.
        await LocalEventBus.PublishAsync(new StateUpdatedLocalEto
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            StateId = entity.Id,
            StateName = entity.StateName,
            CountryId = entity.Country.CountryId,
            CountryName = entity.Country.CountryName,
            CurrentUser = this.CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("State Updated Event In AdminPanel Module Published");
    } 

   

}
