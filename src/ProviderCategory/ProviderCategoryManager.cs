/*
 * Wraps a provider-category repository and a localizer to look up records, build name-filtered
 * queries, and insert, rename or delete categories. Create and rename first check whether the name
 * is already stored. If it is, they return a failed Result carrying localized error 410, filled
 * with the entity label and the quoted name, rather than throwing. Successful paths wrap the
 * repository's result in Result.Ok.
 */
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.ProviderCategory;

/// <summary>
/// Domain service for provider categories: lookup, name filtering, and create or rename that fail
/// with a localized error when the name is already taken.
/// </summary>
public class ProviderCategoryManager(
    IRepository<ProviderCategoryEntity, Guid> providerCategoryRepository,
    IStringLocalizer<adminpanelResource> localizer
    ) : DomainService, IProviderCategoryManager
{
    private readonly IRepository<ProviderCategoryEntity, Guid> ProviderCategoryRepository = providerCategoryRepository;
    private IStringLocalizer<adminpanelResource> Localizer = localizer;

    public async Task<Result<ProviderCategoryEntity>> GetAsync(Guid id)
    {
        // Result.Ok is unconditional; for an unknown id, ABP's GetAsync throws
        // EntityNotFoundException, which reaches the caller.
        return Result.Ok(await ProviderCategoryRepository.GetAsync(id, includeDetails: true));
    }

    public async Task<IQueryable<ProviderCategoryEntity>> GetQueryableAsync()
    {
        return await ProviderCategoryRepository.GetQueryableAsync();
    }

    public async Task<Result<IQueryable<ProviderCategoryEntity>>> CreateFilteredQuery(string name = null)
    {
        // A null name returns the whole query. Otherwise both sides are trimmed and lowercased
        // before Contains, so "lab" finds " Reference Lab ".
        var filteredQuery = (await ProviderCategoryRepository.GetQueryableAsync())
            .WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name.Trim().ToLower()));
        return Result.Ok(filteredQuery);
    }

    public async Task<Result<ProviderCategoryEntity>> CreateAsync(ProviderCategoryEntity entity)
    {
        // Compares with exact ==, not the case-insensitive filter, so case clashes depend on the
        // store's string comparison.
        if (await IsProviderCategoryNameExists(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "ProviderCategory", $"name '{entity.Name}'"]);

        await ProviderCategoryRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<ProviderCategoryEntity>> UpdateAsync(ProviderCategoryEntity entity, string name = null)
    {
        // Skips the lookup when no name or the current name is given, so renaming a category to
        // itself never fails.
        if (name != null && entity.Name != name && await IsProviderCategoryNameExists(name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "ProviderCategory", $"name '{name}'"]);

        // A null name keeps the stored name, and UpdateAsync still runs.
        entity.Name = name ?? entity.Name;
        return Result.Ok(await ProviderCategoryRepository.UpdateAsync(entity));
    }

    public async Task DeleteAsync(Guid id)
    {
        await ProviderCategoryRepository.DeleteAsync(id);
    }

    private async Task<bool> IsProviderCategoryNameExists(string name)
    {
        // True when any stored category has exactly this name; create and rename both call it.
        return await ProviderCategoryRepository.AnyAsync(x => x.Name == name);
    }
}
