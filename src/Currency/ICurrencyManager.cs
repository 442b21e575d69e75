/*
 * Domain-service contract for currencies, covering get by id, filtered and raw queries, create,
 * update from an args object, and delete by id. Every member except GetQueryableAsync and
 * DeleteAsync returns a FluentResults Result.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.Currency;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Currency
{
    public interface ICurrencyManager : IDomainService
    {
        Task<Result<CurrencyEntity>> GetAsync(Guid id);

        Task<Result<IQueryable<CurrencyEntity>>> CreateFilteredQuery(CurrencyCreateFilteredQueryArgs args);

        Task<IQueryable<CurrencyEntity>> GetQueryableAsync();
        Task<Result<CurrencyEntity>> CreateAsync(CurrencyEntity entity);
        /// <summary>
        /// The caller supplies an already loaded entity together with the change set.
        /// </summary>
        Task<Result<CurrencyEntity>> UpdateAsync(CurrencyEntity entity, UpdateCurrencyArgs args);
        Task DeleteAsync(Guid id);
    }
}
