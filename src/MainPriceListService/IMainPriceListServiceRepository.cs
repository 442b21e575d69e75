/*
 * Declares the repository contract for main price list service entities. It extends ABP's generic
 * Guid-keyed repository with a delete keyed by a service id, an update driven by an argument
 * object, and list-based bulk operations.
 */
using gardenor.lims.adminpanel.Args.MainPriceListService;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.MainPriceListService
{
    public interface IMainPriceListServiceRepository : IRepository<MainPriceListServiceEntity, System.Guid>
    {
        Task DeleteMainPriceListsServiceAsync(System.Guid serviceId);

        Task UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args);

        /// <summary>
        /// Unlike the inherited single-entity methods, these bulk members each take a whole list in
        /// one call.
        /// </summary>
        Task BulkInsertOrUpdateAsync(List<MainPriceListServiceEntity> entities);
        Task BulkInsertAsync(List<MainPriceListServiceEntity> entities);
        Task BulkUpdateAsync(List<MainPriceListServiceEntity> entities);
        Task BulkDeleteAsync(List<MainPriceListServiceEntity> entities);
    }
}
