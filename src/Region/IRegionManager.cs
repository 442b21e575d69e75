/*
 * Declares the region domain service, which ABP registers as transient. Regions can be listed by
 * city, state or country id, and queried by city id with an optional name filter that defaults to
 * null. The three UpdateRegions…NameAsync members each take an id and a new name and return a
 * Result that carries only success or failure. GetQueryableAsync and DeleteAsync return no Result.
 */
using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Region
{
    public interface IRegionManager : IDomainService, ITransientDependency
    {
        Task<Result<RegionEntity>> GetAsync(Guid id);
        Task<Result<List<RegionEntity>>> GetAllByCityIdAsync(Guid id);
        Task<Result<List<RegionEntity>>> GetAllByStateIdAsync(Guid id);
        Task<Result<List<RegionEntity>>> GetAllByCountryIdAsync(Guid id);
        Task<Result<IQueryable<RegionEntity>>> GetQueryableByCityIdAsync(Guid cityId, string regionName = null);
        Task<IQueryable<RegionEntity>> GetQueryableAsync();
        Task<Result<RegionEntity>> CreateAsync(RegionEntity entity);
        Task<Result<RegionEntity>> UpdateAsync(RegionEntity entity, string regionName = null);
        Task<Result> UpdateRegionsCityNameAsync(Guid id, string name);
        Task<Result> UpdateRegionsStateNameAsync(Guid id, string name);
        Task<Result> UpdateRegionsCountryNameAsync(Guid id, string name);
        Task DeleteAsync(Guid id);
    }
}
