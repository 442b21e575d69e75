/*
 * Finds the parent services through one query on their child entries. The rename sets the new name
 * on the matching child entries, and the delete drops them. Both methods save at once.
 */
using gardenor.lims.adminpanel.Service;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

/// <summary>The child-service methods act on every service that lists the given service as a child.</summary>
public class ServiceServiceRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, ServiceEntity, Guid>(dbContextProvider), IServiceServiceRepository
{
    public async Task BulkInsertAsync(List<ServiceEntity> entities)
    {
        await InsertManyAsync(entities);
    }

    public async Task UpdateChildServicesAsync(Guid serviceId, string serviceName)
    {
        foreach (var parent in await ParentsOfAsync(serviceId))
        {
            // Renames the loaded child entries in place; every entry with that id in the parent
            // changes.
            parent.ChildService.Where(x => x.ServiceId == serviceId).ToList().ForEach(x => x.ServiceName = serviceName);
        }
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    public async Task DeleteChildServicesAsync(Guid serviceId)
    {
        foreach (var parent in await ParentsOfAsync(serviceId))
        {
            // The parent receives its child list minus every entry with that id. ToList copies
            // that list before the add method sees the collection.
            parent.AddChildServices(parent.ChildService.Where(x => x.ServiceId != serviceId).ToList());
        }
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    private async Task<List<ServiceEntity>> ParentsOfAsync(Guid serviceId)
        => await (await GetQueryableAsync()).Where(x => x.ChildService.Any(y => y.ServiceId == serviceId)).ToListAsync();
}
