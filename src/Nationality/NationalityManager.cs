/*
 * Wraps the nationality repository in FluentResults and refuses a create or rename when another
 * row already has the same name. Create and update run the private name check before they write.
 * Delete loads the entity first, so an unknown id fails before anything is removed, then publishes
 * the deleted id. Update publishes the id and the new name. Both events carry the current user and
 * the tenant id, or Guid.Empty when there is no current tenant.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using gardenor.lims.adminpanel.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus.Local;
using gardenor.lims.adminpanel.LocalEventArgs.Nationality;
using Volo.Abp.Users;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Nationality;

public class NationalityManager: DomainService
{
    private readonly IRepository<NationalityEntity, Guid> NationalityRepository;
    private readonly IStringLocalizer<adminpanelResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public NationalityManager (

    IRepository<NationalityEntity, Guid> nationalityRepository,
    IStringLocalizer<adminpanelResource> localizer,
    ILocalEventBus localEventBus,
    ICurrentUser currentUser
    )
    {
        Localizer = localizer;
        LocalEventBus = localEventBus;
        NationalityRepository = nationalityRepository;
        CurrentUser = currentUser;
    }
    public async Task<Result<NationalityEntity>> CreateAsync(NationalityEntity entity)
    {

        // A duplicate name gives a failed result with a localized message instead of an exception,
        // and nothing is inserted.
        if (await IsNationalityExists(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Nationality", $"name '{entity.Name}'"]);

        await NationalityRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<IQueryable<NationalityEntity>>> CreateFilteredQuery(string? name = default)
    {
        var queryable = await NationalityRepository.GetQueryableAsync();

        var filteredQuery = queryable
            .WhereIf(name != null,r => r.Name.Trim().ToLower().Contains(name!.Trim().ToLower()))
            
        ;

        return Result.Ok(filteredQuery);
    }

    public async Task DeleteAsync(Guid id)
    {
        // GetAsync throws for an unknown id, so no delete or event happens for a missing row.
        var entity = await NationalityRepository.GetAsync(id);
        await NationalityRepository.DeleteAsync(id);
       
        await LocalEventBus.PublishAsync(new NationalityDeletedLocalEto
        {
                CurrentUser = CurrentUser.ToCustomCurrentUser(),
                TenantId = CurrentTenant.Id ?? Guid.Empty,
                NationalityId = entity.Id,
        });

        Logger.LogDebug("NationalityDeletedLocalEto Published in NationalityManager");
    }


    public async Task<Result<NationalityEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await NationalityRepository.GetAsync(id));
    }

    public async Task<Result<NationalityEntity>> UpdateAsync(NationalityEntity entity, string? name = default)
    {
        // Renaming to the current name returns early without saving or publishing. A null name
        // skips the duplicate check, keeps the old name, and still saves and publishes.
        if (entity.Name == name)
            return Result.Ok(entity);

        // The check compares names with ==, unlike the trimmed, lowercased matching in
        // CreateFilteredQuery.
        if (await IsNationalityExists(name))
            return  Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Nationality", $"name '{name}'"]);
        
        entity.Name = name ?? entity.Name;
        await NationalityRepository.UpdateAsync(entity);

        await LocalEventBus.PublishAsync(new NationalityUpdatedLocalEto
        {
                CurrentUser = CurrentUser.ToCustomCurrentUser(),
                TenantId = CurrentTenant.Id ?? Guid.Empty,
                NationalityId = entity.Id,
                NationalityName = entity.Name
        });

        Logger.LogDebug("NationalityUpdatedLocalEto Published in NationalityManager");

        return Result.Ok(entity);

    }

    public async Task<IQueryable<NationalityEntity>> GetQueryableAsync()
    {
        return await NationalityRepository.GetQueryableAsync();
    }
    #region Private Methods

    private async Task<bool> IsNationalityExists(string? name = default)
    {
        // A null or whitespace name counts as not existing, so it never blocks a create or an
        // update.
        if (string.IsNullOrWhiteSpace(name))
            return false;

        return await NationalityRepository.AnyAsync(x => x.Name == name);
    }
    #endregion

}
