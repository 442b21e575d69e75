/*
 * Domain-service contract for coverage plan service rows, covering reads, single and batch writes,
 * deletes, and price changes keyed by price list. Most members return a FluentResults Result, so
 * failures come back as values the caller must check. GetQueryableAsync, DeleteAsync and
 * BulkDeleteAsync are the exceptions and return no Result. Batch members also take the coverage
 * plan id or ids they apply to.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using gardenor.lims.adminpanel.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.CoveragePlanService
{
    public interface ICoveragePlanServiceManager : IDomainService
    {
        Task<Result<CoveragePlanServiceEntity>> GetAsync(Guid id);

        /// <summary>
        /// The query itself is wrapped in a Result, so a caller checks for success before composing
        /// or enumerating it.
        /// </summary>
        Task<Result<IQueryable<CoveragePlanServiceEntity>>> CreateFilteredQuery(CoveragePlanServiceCreateFilteredQueryArgs args);

        Task<IQueryable<CoveragePlanServiceEntity>> GetQueryableAsync();
        Task<Result<CoveragePlanServiceEntity>> CreateAsync(CoveragePlanServiceEntity entity);
        Task<Result> CreateManyAsync(List<CoveragePlanServiceEntity> entities, Guid coveragePlanId);
        /// <summary>
        /// The CoveragePlanServiceAction argument chooses the operation applied to the given
        /// entities under the single coverage plan id.
        /// </summary>
        Task<Result> UpdateManyCoveragePlanServicesAsync(Guid coveragePlanId, List<CoveragePlanServiceEntity> entities, CoveragePlanServiceAction action);
        Task<Result<CoveragePlanServiceEntity>> UpdateAsync(CoveragePlanServiceEntity entity, UpdateCoveragePlanServiceArgs args);
        Task<Result> UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName);
        Task DeleteAsync(Guid id);
        Task<Result> DeleteManyAsync(Guid coveragePlanId, List<Guid> ids);
        Task<Result> DeleteCoveragePlanServicesAsync(List<Guid> coveragePlanIds);
        /// <summary>
        /// Each of the four bulk members takes the entity batch together with a list of coverage
        /// plan ids. BulkDeleteAsync alone returns a plain Task, so it reports no Result.
        /// </summary>
        Task<Result> BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
        Task<Result> BulkInsertAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
        Task<Result> BulkUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
        Task BulkDeleteAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds);
        Task<Result> CoveragePlanServicesUpdateDataAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args);
        /// <summary>
        /// Raise and discount are separate members, and each takes one price list id and a decimal
        /// percentage.
        /// </summary>
        Task<Result> RaiseMainPriceListServicesPriceAsync(Guid priceListId, decimal raisePercentage);
        Task<Result> DiscountMainPriceListServicesPriceAsync(Guid priceListId, decimal discountPercentage);
        /// <summary>
        /// This sets the price of one service within one price list, identified by the pair of ids.
        /// </summary>
        Task<Result> UpdateCoveragePlanPriceListServicePriceAsync(Guid priceListId, Guid serviceId, decimal servicePrice);
        Task<Result> UpdateCoveragePlanValueObjectAsync(CreateUpdateCoveragePlanValueObjectArgs args);
        Task<Result> AddPriceListServiceAsync(List<CreateCoveragePlanServiceArgs> args);
        Task<Result> DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId);
        /// <summary>
        /// It has the same parameters as UpdateCoveragePlanPriceListAsync, so the caller picks one
        /// by name.
        /// </summary>
        Task<Result> UpdateCoveragePlanPriceListsAsync(Guid priceListId, string priceListCode, string priceListName);
    }
}
