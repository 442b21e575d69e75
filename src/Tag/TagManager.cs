/*
 * Manages tags through the generic repository: lookup by id, an optional name-filtered query,
 * deletion, and creation and renaming that refuse a name another tag already has. Unlike states,
 * tag names are checked across all tags the repository sees, and no event is published on change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Microsoft.Extensions.Localization;
using gardenor.lims.adminpanel.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.MultiTenancy;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using Volo.Abp.EventBus.Distributed;
using System.Linq.Expressions;

namespace gardenor.lims.adminpanel.Tag;

public class TagManager : DomainService, ITagManager
{
    private readonly IRepository<TagEntity, Guid> TagRepository;
    private IStringLocalizer<adminpanelResource> Localizer { set; get; }

    public TagManager(IRepository<TagEntity, Guid> tagRepository
        , IStringLocalizer<adminpanelResource> localizer)
    {
        TagRepository = tagRepository;
        Localizer = localizer;
    }

    public async Task<Result<TagEntity>> GetAsync(Guid id)
    {
        var entity = await TagRepository.GetAsync(id);
        return Result.Ok(entity);
    }

    public async Task<Result<IQueryable<TagEntity>>> CreateFilteredQuery(string name = null)
    {
        var queryable = await TagRepository.GetQueryableAsync();
        // With no name, the whole query comes back. Otherwise both sides are trimmed and
        // lower-cased for a contains match.
        var filteredQuery = queryable.WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name.Trim().ToLower()));

        return Result.Ok(filteredQuery);
    }

    public async Task<IQueryable<TagEntity>> GetQueryableAsync()
    {
        return await TagRepository.GetQueryableAsync();
    }

    public async Task<Result<TagEntity?>> CreateAsync(TagEntity entity)
    {
        // This is an exact-match check. A failure carries the clashing name in the localized
        // message.
        if (await IsTagNameExists(entity.Name))
            return Result.Fail<TagEntity>(Localizer["ErrorCode:Adminpanel:410", "Tag", $"name '{entity.Name}'"]);

        await TagRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<TagEntity?>> UpdateAsync(TagEntity entity, string? name = null)
    {
        // Renaming is refused only when a new, different name is already taken. Passing null or
        // the current name goes straight to the update.
        if (await NotValidTagNameForUpdate(entity.Name, name))
            return Result.Fail<TagEntity>(Localizer["ErrorCode:Adminpanel:410", "Tag", $"name '{name}'"]);


        entity.Name = name ?? entity.Name;

        // The result holds the entity that the repository returns after the update.
        return Result.Ok(await TagRepository.UpdateAsync(entity));
    }

    public async Task DeleteAsync(Guid id)
    {
        await TagRepository.DeleteAsync(id);
    }

    private async Task<bool> IsTagNameExists(string name)
    {

        return await TagRepository.AnyAsync(x => x.Name == name);
    }

    private async Task<bool> NotValidTagNameForUpdate(string entityName, string? name)
    {
        var result = name != null && entityName != name;

        if (result)
            result = await IsTagNameExists(name);

        return result;
    }


}
