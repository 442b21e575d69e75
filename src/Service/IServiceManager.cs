/*
 * Declares the domain service for service entities, which ABP registers as transient. Besides
 * lookup by id, it supports lookup by code, filtering and updating through argument objects, and
 * CheckIfServiceCanBeProfileAsync, which returns a Result wrapping a bool. DeleteManyAsync takes a
 * list of ids and an optional CancellationToken that defaults to none, and it is the only member
 * here that accepts a token.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.Service;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;
using System.Collections.Generic;
using System.Threading;

namespace gardenor.lims.adminpanel.Service
{
    public interface IServiceManager : IDomainService, ITransientDependency
    {
        Task<Result<ServiceEntity>> GetAsync(Guid id);
        Task<Result<ServiceEntity>> GetByCodeAsync(string code);
        Task<Result<IQueryable<ServiceEntity>>> CreateFilteredQuery(ServiceCreateFilteredQueryArgs args);
        Task<IQueryable<ServiceEntity>> GetQueryableAsync();
        Task<Result<bool>> CheckIfServiceCanBeProfileAsync(Guid serviceId);
        Task<Result<ServiceEntity>> CreateAsync(ServiceEntity entity);
        Task<Result<ServiceEntity>> UpdateAsync(ServiceEntity entity, UpdateServiceArgs args);
        Task DeleteAsync(Guid id);
        Task<Result> DeleteManyAsync(List<Guid> ids, CancellationToken cancellationToken = default);
    }
}
