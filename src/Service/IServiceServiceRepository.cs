/*
 * Repository contract for service entities that adds bulk insertion of a list, plus updates and
 * deletes of child services keyed by a service id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.Service
{
    public interface IServiceServiceRepository : IRepository<ServiceEntity, Guid>
    {
        Task BulkInsertAsync(List<ServiceEntity> entities);
        Task UpdateChildServicesAsync(Guid serviceId, string serviceName);
        Task DeleteChildServicesAsync(Guid serviceId);
    }
}
