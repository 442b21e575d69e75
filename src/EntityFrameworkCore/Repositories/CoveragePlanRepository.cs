/*
 * Coverage-plan repository that keeps the copies plans hold in step with their sources and merges
 * plan lists into the database. Each Update* method loads tracked plans through ListAsync, changes
 * them in memory and writes them through SaveAsync. The query builders stay deferred.
 * BulkInsertOrUpdateAsync inserts unknown plans and folds known ones into their stored rows before
 * a single save.
 */
using gardenor.lims.adminpanel.Args.CoveragePlan;
using gardenor.lims.adminpanel.CoveragePlan;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

/// <summary>The Update* methods rewrite the copies that plans hold of the branch, currency, provider or price list with that id.</summary>
public class CoveragePlanRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, CoveragePlanEntity, Guid>(dbContextProvider), ICoveragePlanRepository
{
    /// <summary>
    /// A plan is loaded only if one of its allowed branches has the id, and only those entries are
    /// edited, so other branches on the same plan are untouched; a null active keeps each entry's
    /// flag.
    /// </summary>
    public async Task UpdateCoveragePlanBranchValueObject(Guid branchId, string branchCode, string branchName, bool? active)
    {
        foreach (var branch in (await ListAsync(x => x.AllowedBranches.Any(b => b.BranchId == branchId))).SelectMany(x => x.AllowedBranches).Where(b => b.BranchId == branchId))
        {
            branch.BranchCode = branchCode;
            branch.BranchName = branchName;
            branch.BranchActive = active ?? branch.BranchActive;
        }
        await SaveAsync();
    }

    /// <summary>
    /// Replaces the whole currency copy with a new value object rather than editing it in place.
    /// </summary>
    public async Task UpdateCoveragePlanCurrencyAsync(Guid currencyId, string currencyCode, string currencyName)
    {
        (await ListAsync(x => x.Currency.CurrencyId == currencyId)).ForEach(x => x.Currency = CoveragePlanCurrencyValueObject.Create(currencyId, currencyCode, currencyName));
        await SaveAsync();
    }

    public async Task UpdateCoveragePlanInsuranceProviderAsync(Guid providerId, string providerCode, string providerName)
    {
        (await ListAsync(x => x.InsuranceProvider.InsuranceProviderId == providerId))
            .ForEach(x => x.InsuranceProvider = CoveragePlanInsuranceProviderValueObject.Create(providerId, providerCode, providerName));
        await SaveAsync();
    }

    /// <summary>Renames the price list in each of the three places a plan may hold it; the percentages stay.</summary>
    public async Task UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        // A plan matches if any of its three slots holds the list.
        var plans = await ListAsync(x => x.ParentCoveragePlan.PriceListId == priceListId || x.ComplementaryCoveragePlan.PriceListId == priceListId
            || x.LastComplementaryCoveragePlan.PriceListId == priceListId);
        // Null slots drop out because p?.PriceListId is null. For example, a plan whose parent
        // slot holds this list and whose complementary slot holds another has only the parent
        // renamed.
        foreach (var priceList in plans.SelectMany(x => new[] { x.ParentCoveragePlan, x.ComplementaryCoveragePlan, x.LastComplementaryCoveragePlan })
                     .Where(p => p?.PriceListId == priceListId))
        {
            priceList.PriceListCode = priceListCode;
            priceList.PriceListName = priceListName;
        }
        await SaveAsync();
    }

    /// <summary>Name is a trimmed, case-insensitive part of the plan name.</summary>
    public async Task<IQueryable<CoveragePlanEntity>> CreateFilteredQueryAsync(CoveragePlanCreateFilteredQueryArgs args)
        => (await GetQueryableAsync())
            .WhereIf(!args.Name.IsNullOrWhiteSpace(), x => x.Name.ToLower().Contains(args.Name.Trim().ToLower()))
            .WhereIf(args.Active.HasValue, x => x.Active == args.Active);

    /// <summary>The plans of the filter that have no requirements form linked yet.</summary>
    public async Task<IQueryable<CoveragePlanEntity>> CreateFilteredQueryForLinkedRequirementsAsync(CoveragePlanCreateFilteredQueryArgs args)
        => (await CreateFilteredQueryAsync(args)).Where(x => x.LinkedRequirementsForm == null);

    /// <summary>
    /// The base prefix is needed: without it the call would resolve to this method and recurse.
    /// </summary>
    public async Task DeleteManyAsync(List<Guid> ids)
    {
        await base.DeleteManyAsync(ids);
    }

    /// <summary>
    /// A plan whose id is stored takes the given plan's values (e.g. a copy read untracked), its
    /// branches and the logs it has beyond the stored ones; any other is inserted.
    /// </summary>
    public async Task BulkInsertOrUpdateAsync(List<CoveragePlanEntity> entities)
    {
        var dbContext = await GetDbContextAsync();
        // Entities the context already tracks are skipped here, but the final save still writes
        // their changes.
        foreach (var entity in entities.Where(x => dbContext.Entry(x).State == EntityState.Detached))
        {
            // FindAsync checks the tracked entities first, then the database.
            var stored = await dbContext.CoveragePlans.FindAsync(entity.Id);
            if (stored == null)
            {
                dbContext.Add(entity);
                continue;
            }
            // SetValues copies only scalar properties, so the six owned values are assigned by
            // hand after it.
            dbContext.Entry(stored).CurrentValues.SetValues(entity);
            (stored.LinkedRequirementsForm, stored.ParentCoveragePlan, stored.ComplementaryCoveragePlan, stored.LastComplementaryCoveragePlan, stored.Currency, stored.InsuranceProvider) =
                (entity.LinkedRequirementsForm, entity.ParentCoveragePlan, entity.ComplementaryCoveragePlan, entity.LastComplementaryCoveragePlan, entity.Currency, entity.InsuranceProvider);
            stored.AddCoveragePlanBranchesList(entity.AllowedBranches);
            // Adds only the logs beyond the stored count: with 3 stored and 5 given, the last 2
            // are added; with fewer given than stored, none are added.
            stored.AddCoveragePlanLogs(entity.CoveragePlanLogs.Skip(stored.CoveragePlanLogs.Count).ToList());
        }
        await dbContext.SaveChangesAsync();
    }

    private async Task<List<CoveragePlanEntity>> ListAsync(Expression<Func<CoveragePlanEntity, bool>> predicate)
        => await (await GetQueryableAsync()).Where(predicate).ToListAsync();

    private async Task SaveAsync() => await (await GetDbContextAsync()).SaveChangesAsync();
}
