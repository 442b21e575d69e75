/*
 * Declares the provider category domain service, which ABP registers as transient, offering get,
 * query, filtered query, create, update and delete. The optional name on CreateFilteredQuery and
 * UpdateAsync defaults to null. GetQueryableAsync and DeleteAsync return no Result wrapper.
 */
using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.ProviderCategory
{
    public interface IProviderCategoryManager : IDomainService, ITransientDependency
    {
        Task<Result<ProviderCategoryEntity>> GetAsync(Guid id);
        Task<IQueryable<ProviderCategoryEntity>> GetQueryableAsync();
        Task<Result<IQueryable<ProviderCategoryEntity>>> CreateFilteredQuery(string name = null);
        Task<Result<ProviderCategoryEntity>> CreateAsync(ProviderCategoryEntity entity);
        Task<Result<ProviderCategoryEntity>> UpdateAsync(ProviderCategoryEntity entity, string name = null);
        Task DeleteAsync(Guid id);
    }
}
