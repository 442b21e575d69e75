/*
 * Declares the specialty domain service, which ABP registers as transient. CreateFilteredQuery and
 * UpdateAsync take an optional name that defaults to null. GetQueryableAsync and DeleteAsync
 * return no FluentResults Result.
 */
using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Specialty
{
    public interface ISpecialtyManager : IDomainService, ITransientDependency
    {
        Task<Result<SpecialtyEntity>> GetAsync(Guid id);
        Task<Result<IQueryable<SpecialtyEntity>>> CreateFilteredQuery(string name = null);
        Task<IQueryable<SpecialtyEntity>> GetQueryableAsync();
        Task<Result<SpecialtyEntity>> CreateAsync(SpecialtyEntity entity);
        Task<Result<SpecialtyEntity>> UpdateAsync(SpecialtyEntity entity, string name = null);
        Task DeleteAsync(Guid id);
    }
}
