/*
 * Persistence contract for coverage plan service rows on the ABP generic repository with Guid
 * keys. It adds a filtered query, updates driven by argument objects or by a price list id with
 * code and name, a delete by a price list and service id pair, and bulk operations over entity
 * lists. All of its own members return plain Tasks with no Result wrapper.
 */
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.CoveragePlanService
{
    public interface ICoveragePlanServiceRepository : IRepository<CoveragePlanServiceEntity, Guid>
    {
        Task<IQueryable<CoveragePlanServiceEntity>> CreateServicesFilteredQueryAsync(CoveragePlanServiceCreateFilteredQueryArgs args);
        Task ServicesUpdateAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args);
        Task MainPriceListUpdateAsync(Guid priceListId, string priceListCode, string priceListName);
        Task CoveragePlanUpdateAsync(CreateUpdateCoveragePlanValueObjectArgs args);
        Task DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId);

        Task BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities);
        Task BulkInsertAsync(List<CoveragePlanServiceEntity> entities);
        Task BulkUpdateAsync(List<CoveragePlanServiceEntity> entities);
        Task BulkDeleteAsync(List<CoveragePlanServiceEntity> entities);
        /// <summary>
        /// This returns only a Task with no data, so anything it reads can reach the caller only
        /// through the entities in the list it is given.
        /// </summary>
        Task BulkReadAsync(List<CoveragePlanServiceEntity> entities);
    }
}
