using gardenor.lims.adminpanel.Args.MainPriceListService;
using gardenor.lims.adminpanel.MainPriceListService;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

/// <summary>The per-service methods act on the service's row in every main price list.</summary>
public class MainPriceListServiceRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, MainPriceListServiceEntity, Guid>(dbContextProvider), IMainPriceListServiceRepository
{
    public async Task DeleteMainPriceListsServiceAsync(Guid serviceId)
    {
        await DeleteManyAsync(await (await GetQueryableAsync()).Where(x => x.Service.Id == serviceId).ToListAsync());
    }

    public async Task UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args)
    {
        var rows = await (await GetQueryableAsync()).Where(x => x.Service.Id == args.Id).ToListAsync();
        rows.ForEach(x => x.Service = MainPriceListServiceValueObject.Create(args));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>A row whose id is stored takes the given row's values (e.g. a copy read untracked); any other is inserted.</summary>
    public async Task BulkInsertOrUpdateAsync(List<MainPriceListServiceEntity> entities)
    {
        var dbContext = await GetDbContextAsync();
        foreach (var entity in entities)
        {
            var stored = await dbContext.MainPriceListServices.FindAsync(entity.Id);
            if (stored == null)
            {
                dbContext.Add(entity);
                continue;
            }
            dbContext.Entry(stored).CurrentValues.SetValues(entity);
            dbContext.Entry(stored.MainPriceList).CurrentValues.SetValues(entity.MainPriceList);
            dbContext.Entry(stored.Service).CurrentValues.SetValues(entity.Service);
        }
        await dbContext.SaveChangesAsync();
    }

    public async Task BulkInsertAsync(List<MainPriceListServiceEntity> entities)
    {
        await InsertManyAsync(entities);
    }

    public async Task BulkUpdateAsync(List<MainPriceListServiceEntity> entities)
    {
        await UpdateManyAsync(entities);
    }

    public async Task BulkDeleteAsync(List<MainPriceListServiceEntity> entities)
    {
        await DeleteManyAsync(entities);
    }
}
