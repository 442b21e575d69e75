/*
 * Declares the phlebotomist domain service, which ABP registers as transient, and it has no update
 * member. CreateManyAsync takes a list and returns a Result that carries only success or failure.
 * CreateFilteredQuery filters by an optional name and an optional user id, both defaulting to
 * null.
 */
using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Phlebotomist
{
    public interface IPhlebotomistManager : IDomainService, ITransientDependency
    {
        Task<Result<PhlebotomistEntity>> GetAsync(Guid id);
        Task<Result<PhlebotomistEntity>> CreateAsync(PhlebotomistEntity entity);
        Task<Result> CreateManyAsync(List<PhlebotomistEntity> entities);
        Task<Result<IQueryable<PhlebotomistEntity>>> CreateFilteredQuery(string name = null, Guid? userId = null);
        Task DeleteAsync(Guid id);
        Task<IQueryable<PhlebotomistEntity>> GetQueryableAsync();
    }
}
