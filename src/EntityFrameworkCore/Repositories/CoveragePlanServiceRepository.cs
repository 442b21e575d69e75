using gardenor.lims.adminpanel.Args.CoveragePlanService;
using gardenor.lims.adminpanel.CoveragePlanService;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

/// <summary>The *UpdateAsync methods rewrite the copies that rows hold of the service, price list or plan with that id.</summary>
public class CoveragePlanServiceRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, CoveragePlanServiceEntity, Guid>(dbContextProvider), ICoveragePlanServiceRepository
{
    /// <summary>The services of one plan.</summary>
    public async Task<IQueryable<CoveragePlanServiceEntity>> CreateServicesFilteredQueryAsync(CoveragePlanServiceCreateFilteredQueryArgs args)
        => (await GetQueryableAsync()).Where(x => x.CoveragePlan.Id == args.CoveragePlanId);

    public async Task ServicesUpdateAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args)
    {
        (await ListAsync(x => x.Service.Id == args.ServiceId)).ForEach(x => x.Service = CoveragePlanServiceValueObject.Create(args));
        await SaveAsync();
    }

    /// <summary>The percentages stay.</summary>
    public async Task MainPriceListUpdateAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        foreach (var row in await ListAsync(x => x.MainPriceList != null && x.MainPriceList.Id == priceListId))
        {
            row.MainPriceList.Code = priceListCode;
            row.MainPriceList.Name = priceListName;
        }
        await SaveAsync();
    }

    public async Task CoveragePlanUpdateAsync(CreateUpdateCoveragePlanValueObjectArgs args)
    {
        (await ListAsync(x => x.CoveragePlan.Id == args.Id)).ForEach(x => x.CoveragePlan = CoveragePlanValueObject.Create(args));
        await SaveAsync();
    }

    public async Task DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId)
    {
        await DeleteManyAsync(await ListAsync(x => x.MainPriceList != null && x.MainPriceList.Id == priceListId && x.Service.Id == serviceId));
    }

    /// <summary>A row whose id is stored takes the given row's values (e.g. a copy read untracked); any other is inserted.</summary>
    public async Task BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities)
    {
        var dbContext = await GetDbContextAsync();
        foreach (var entity in entities.Where(x => dbContext.Entry(x).State == EntityState.Detached))
        {
            var stored = await dbContext.CoveragePlanServices.FindAsync(entity.Id);
            if (stored == null)
            {
                dbContext.Add(entity);
                continue;
            }
            dbContext.Entry(stored).CurrentValues.SetValues(entity);
            (stored.CoveragePlan, stored.Service, stored.MainPriceList) = (entity.CoveragePlan, entity.Service, entity.MainPriceList);
        }
        await dbContext.SaveChangesAsync();
    }

    public async Task BulkInsertAsync(List<CoveragePlanServiceEntity> entities)
    {
        await InsertManyAsync(entities);
    }

    public async Task BulkUpdateAsync(List<CoveragePlanServiceEntity> entities)
    {
        await UpdateManyAsync(entities);
    }

    /// <summary>Removes the rows for good, as a bulk delete does, so that their ids can be inserted again.</summary>
    public async Task BulkDeleteAsync(List<CoveragePlanServiceEntity> entities)
    {
        (await GetDbContextAsync()).HardDeleteEntities.UnionWith(entities);
        await DeleteManyAsync(entities);
    }

    /// <summary>Replaces the list's rows by the stored rows of their ids; ids not stored drop out.</summary>
    public async Task BulkReadAsync(List<CoveragePlanServiceEntity> entities)
    {
        var ids = entities.Select(x => x.Id).ToList();
        var stored = await ListAsync(x => ids.Contains(x.Id));
        entities.Clear();
        entities.AddRange(stored);
    }

    private async Task<List<CoveragePlanServiceEntity>> ListAsync(Expression<Func<CoveragePlanServiceEntity, bool>> predicate)
        => await (await GetQueryableAsync()).Where(predicate).ToListAsync();

    private async Task SaveAsync() => await (await GetDbContextAsync()).SaveChangesAsync();
}
