/*
 * Declares the tag domain service, which ABP registers as transient, with get, filtered query,
 * queryable, create, update and delete. Filtering and updating take an optional name that defaults
 * to null.
 */
using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Tag
{
    public interface ITagManager : IDomainService, ITransientDependency
    {
        Task<Result<TagEntity>> GetAsync(Guid id);
        Task<Result<IQueryable<TagEntity>>> CreateFilteredQuery(string name = null);
        Task<IQueryable<TagEntity>> GetQueryableAsync();
        Task<Result<TagEntity>> CreateAsync(TagEntity entity);
        Task<Result<TagEntity>> UpdateAsync(TagEntity entity, string name = null);
        Task DeleteAsync(Guid id);
    }
}
