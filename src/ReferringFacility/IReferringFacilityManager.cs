/*
 * Declares the referring facility domain service, which ABP registers as transient. Filtering and
 * updating take argument objects rather than a single name. GetAsync, CreateFilteredQuery,
 * CreateAsync and UpdateAsync return FluentResults Result wrappers, while GetQueryableAsync and
 * DeleteAsync do not. UpdateAsync takes the entity to change, so the caller fetches it first.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.ReferringFacility;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.ReferringFacility
{
    public interface IReferringFacilityManager : IDomainService, ITransientDependency
    {
        Task<Result<ReferringFacilityEntity>> GetAsync(Guid id);
        Task<Result<IQueryable<ReferringFacilityEntity>>> CreateFilteredQuery(ReferringFacilityCreateFilteredQueryArgs args);
        Task<IQueryable<ReferringFacilityEntity>> GetQueryableAsync();
        Task<Result<ReferringFacilityEntity>> CreateAsync(ReferringFacilityEntity referringFacility);
        Task<Result<ReferringFacilityEntity>> UpdateAsync(ReferringFacilityEntity entity, UpdateReferringFacilityArgs args);
        Task DeleteAsync(Guid id);
    }
}
