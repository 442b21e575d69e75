/*
 * Manages titles: lookups by id or code, an optional name-filtered query, renaming, deletion, and
 * creation that rejects a taken name or a taken non-blank code. Updates and deletes are announced
 * on the local event bus after the repository call finishes, carrying the calling user and the
 * current tenant. Uniqueness checks are exact matches, and clashes return failed FluentResults
 * instead of throwing.
 */
using gardenor.lims.adminpanel.LocalEventArgs.Title;
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using gardenor.lims.adminpanel.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.MultiTenancy;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using Volo.Abp.EventBus.Distributed;
using System.Linq.Expressions;

namespace gardenor.lims.adminpanel.Title;

public class TitleManager : DomainService, ITitleManager
{
    private readonly IRepository<TitleEntity, Guid> TitleRepository;
    private IStringLocalizer<adminpanelResource> Localizer { set; get; }
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;


    public TitleManager(IRepository<TitleEntity, Guid> titleRepository
        , IStringLocalizer<adminpanelResource> localizer, ILocalEventBus localEventBus, ICurrentUser currentUser)
    {
        TitleRepository = titleRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    public async Task<Result<TitleEntity>> GetAsync(Guid id)
    {
        var entity = await TitleRepository.GetAsync(id);
        return Result.Ok(entity);
    }

    public async Task<Result<TitleEntity>> GetByCodeAsync(string code)
    {
        var queryable = await TitleRepository.GetQueryableAsync();
        var entity = await queryable
                        .WhereIf(!string.IsNullOrEmpty(code), x => x.Code == code)
                        .FirstOrDefaultAsync();
        // FirstOrDefaultAsync yields null when nothing matches, and that null is still wrapped in
        // an Ok result.
        return Result.Ok(entity);
    }

    public async Task<Result<IQueryable<TitleEntity>>> CreateFilteredQuery(string name = null)
    {
        var queryable = await TitleRepository.GetQueryableAsync();
        // With no name, the whole query is returned. A given name is trimmed and lower-cased on
        // both sides for a contains match.
        var filteredQuery = queryable.WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name.Trim().ToLower()));

        return Result.Ok(filteredQuery);
    }

    public async Task<IQueryable<TitleEntity>> GetQueryableAsync()
    {
        return await TitleRepository.GetQueryableAsync();
    }

    public async Task<Result<TitleEntity?>> CreateAsync(TitleEntity entity)
    {
        if (await IsTitleNameExists(entity.Name))
            return Result.Fail<TitleEntity>(Localizer["ErrorCode:Adminpanel:410", "Title", $"name '{entity.Name}'"]);

        // The code check runs only for a non-blank code, so any number of titles may lack one. The
        // name check before it always runs.
        if (!string.IsNullOrWhiteSpace(entity.Code) && await IsTitleCodeExists(entity.Code))
            return Result.Fail<TitleEntity>(Localizer["ErrorCode:Adminpanel:410", "Title", $"code '{entity.Code}'"]);

        await TitleRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<TitleEntity?>> UpdateAsync(TitleEntity entity, string? name = null)
    {
        // Only the name can change here and the code is left as stored. The uniqueness check is
        // skipped for null or for the current name.
        if (await NotValidTitleNameForUpdate(entity.Name, name))
            return Result.Fail<TitleEntity>(Localizer["ErrorCode:Adminpanel:410", "Title", $"name '{name}'"]);


        entity.Name = name ?? entity.Name;

        await TitleRepository.UpdateAsync(entity);

        // The tenant id comes from the current tenant, not from the entity, and is Guid.Empty when
        // there is none.
        await LocalEventBus.PublishAsync(new TitleUpdatedLocalEto
        {
            CurrentUser = this.CurrentUser.ToCustomCurrentUser(),
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            TitleId = entity.Id,
            TitleName = entity.Name,
        });

        Logger.LogDebug("TitleUpdatedLocalEto Published in TitleManager");

        return Result.Ok(entity);
    }

    public async Task DeleteAsync(Guid id)
    {
        // Loading the title first makes an unknown id throw before anything is deleted.
        var entity = await TitleRepository.GetAsync(id);
        await TitleRepository.DeleteAsync(id);

        // The deleted event carries only the title id, the tenant and the user.
        await LocalEventBus.PublishAsync(new TitleDeletedLocalEto
        {
            CurrentUser = this.CurrentUser.ToCustomCurrentUser(),
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            TitleId = entity.Id
        });

        Logger.LogDebug("TitleDeletedLocalEto Published in TitleManager");
    }

    private async Task<bool> IsTitleNameExists(string name)
    {

        return await TitleRepository.AnyAsync(x => x.Name == name);
    }

    private async Task<bool> IsTitleCodeExists(string code)
    {

        return await TitleRepository.AnyAsync(x => x.Code == code);
    }

    private async Task<bool> NotValidTitleNameForUpdate(string entityName, string? name)
    {
        // True only when a new, different name is given and another title already has it. For
        // example, "Dr" to "Prof" queries for "Prof".
        var result = name != null && entityName != name;

        if (result)
            result = await IsTitleNameExists(name);

        return result;
    }


}
