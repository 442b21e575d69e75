/*
 * Declares the title domain service, which ABP registers as transient. Besides lookup by id, it
 * offers GetByCodeAsync. CreateFilteredQuery and UpdateAsync take an optional name that defaults
 * to null, and GetQueryableAsync and DeleteAsync return no Result wrapper.
 */
using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Title
{
    public interface ITitleManager : IDomainService, ITransientDependency
    {
        Task<Result<TitleEntity>> GetAsync(Guid id);
        Task<Result<TitleEntity>> GetByCodeAsync(string code);
        Task<Result<IQueryable<TitleEntity>>> CreateFilteredQuery(string name = null);
        Task<IQueryable<TitleEntity>> GetQueryableAsync();
        Task<Result<TitleEntity>> CreateAsync(TitleEntity entity);
        Task<Result<TitleEntity>> UpdateAsync(TitleEntity entity, string name = null);
        Task DeleteAsync(Guid id);
    }
}
