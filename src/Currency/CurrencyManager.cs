/*
 * Wraps the currency repository in FluentResults. Only the create and update paths can return a
 * failed Result, and only on a name clash; every other outcome is Ok or an exception from the
 * repository. Filtering builds a deferred query that the caller executes.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.Currency;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Currency;

/// <summary>
/// Domain service for currencies: lookup, filtering by name and code, and create or update that
/// fail with a localized error when the name is already taken.
/// </summary>
public class CurrencyManager(
    IRepository<CurrencyEntity, Guid> currencyRepository,
    IStringLocalizer<adminpanelResource> localizer
    ) : DomainService, ICurrencyManager
{
    private readonly IRepository<CurrencyEntity, Guid> CurrencyRepository = currencyRepository;
    private IStringLocalizer<adminpanelResource> Localizer = localizer;

    /// <summary>
    /// Always returns Ok; an unknown id surfaces as the repository's not-found exception, not as a
    /// failed Result.
    /// </summary>
    public async Task<Result<CurrencyEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await CurrencyRepository.GetAsync(id, includeDetails: true));
    }

    public async Task<Result<IQueryable<CurrencyEntity>>> CreateFilteredQuery(CurrencyCreateFilteredQueryArgs args)
    {
        // A name matches when the trimmed, lowercased input is contained in the trimmed,
        // lowercased stored name, e.g. ' eur ' matches 'Euro'; a code must be exactly equal.
        var filteredQuery = (await CurrencyRepository.GetQueryableAsync())
            .WhereIf(!args.Name.IsNullOrWhiteSpace(), r => r.Name.Trim().ToLower().Contains(args.Name.Trim().ToLower()))
            .WhereIf(!args.Code.IsNullOrWhiteSpace(), r => r.Code == args.Code);
        return Result.Ok(filteredQuery);
    }

    public async Task<IQueryable<CurrencyEntity>> GetQueryableAsync()
    {
        return await CurrencyRepository.GetQueryableAsync();
    }

    public async Task<Result<CurrencyEntity>> CreateAsync(CurrencyEntity entity)
    {
        // The check compares names with ==, not with the case-folded match the filter uses.
        if (await IsCurrencyNameExists(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Currency", $"name '{entity.Name}'"]);

        await CurrencyRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<CurrencyEntity>> UpdateAsync(CurrencyEntity entity, UpdateCurrencyArgs args)
    {
        // The check runs only when a new, different name is given, so resending the current name
        // does not clash with the entity itself.
        if (args.Name != null && entity.Name != args.Name && await IsCurrencyNameExists(args.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Currency", $"name '{args.Name}'"]);

        // Each null arg keeps the stored value; fields are assigned only after the name check has
        // passed.
        entity.Name = args.Name ?? entity.Name;
        entity.IsActive = args.IsActive ?? entity.IsActive;
        entity.IsDefault = args.IsDefault ?? entity.IsDefault;
        entity.Code = args.Code ?? entity.Code;
        entity.ExchangeRate = args.ExchangeRate ?? entity.ExchangeRate;
        entity.Description = args.Description ?? entity.Description;

        return Result.Ok(await CurrencyRepository.UpdateAsync(entity));
    }

    public async Task DeleteAsync(Guid id)
    {
        await CurrencyRepository.DeleteAsync(id);
    }

    private async Task<bool> IsCurrencyNameExists(string name)
    {
        return await CurrencyRepository.AnyAsync(x => x.Name == name);
    }
}
