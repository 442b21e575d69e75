/*
 * Domain-service contract for services on main price lists. It covers get by id, query by list,
 * create, and price changes for one service or, by percentage, a whole list. It also covers
 * value-object updates, deletes by id or service id, and batch updates. Every member except
 * DeleteAsync and GetQueryableAsync returns a FluentResults Result.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.MainPriceListService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.MainPriceListService
{
    public interface IMainPriceListServiceManager : IDomainService
    {
        Task<Result<MainPriceListServiceEntity>> GetAsync(Guid id);
        /// <summary>
        /// The query comes back inside a Result, so the caller checks for success before composing
        /// or enumerating it.
        /// </summary>
        Task<Result<IQueryable<MainPriceListServiceEntity>>> GetQueryableByMainPriceListIdAsync(MainPriceListServiceCreateFilteredQueryArgs args);
        Task<Result<MainPriceListServiceEntity>> CreateAsync(MainPriceListServiceEntity entity);
        Task<Result<MainPriceListServiceEntity>> UpdateServicePriceAsync(Guid id, decimal newPrice);
        Task<Result> UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args);
        /// <summary>
        /// Raise and discount are separate members, and each takes one main price list id and a
        /// decimal percentage.
        /// </summary>
        Task<Result> RaiseMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal raisePercentage);
        Task<Result> DiscountMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal discountPercentage);
        Task DeleteAsync(Guid id);
        /// <summary>
        /// This takes a service id, where DeleteAsync takes an id of its own.
        /// </summary>
        Task<Result> DeleteMainPriceListsServiceAsync(Guid serviceId);
        Task<IQueryable<MainPriceListServiceEntity>> GetQueryableAsync();

        /// <summary>
        /// This applies a batch of entities to one main price list, identified by its id.
        /// </summary>
        Task<Result> UpdateManyMainPriceServicesAsync(
            Guid mainPriceListId,
            List<MainPriceListServiceEntity> entities);
    }
}
