/*
 * Repository contract for regions that adds city, state and country updates, each keyed by an id
 * with a new name. Each update returns a Task of an IQueryable of regions rather than a plain
 * Task.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.Region
{
    public interface IRegionRepository : IRepository<RegionEntity, Guid>
    {
        Task<IQueryable<RegionEntity>> UpdateRegionCountryAsync(Guid id, string name);
        Task<IQueryable<RegionEntity>> UpdateRegionStateAsync(Guid id, string name);
        Task<IQueryable<RegionEntity>> UpdateRegionCityAsync(Guid id, string name);
    }
}
