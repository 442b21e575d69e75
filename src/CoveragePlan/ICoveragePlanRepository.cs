/*
 * Declares the persistence contract for coverage plans on the ABP generic repository with Guid
 * keys. It adds bulk writes, two filtered queries, and update methods keyed by a branch, currency,
 * insurance provider or price list id that also take a code and a name.
 */
using gardenor.lims.adminpanel.Args.CoveragePlan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.CoveragePlan;

public interface ICoveragePlanRepository : IRepository<CoveragePlanEntity, Guid>
{
    /// <summary>
    /// The nullable active flag lets a caller pass null as a value distinct from true or false.
    /// </summary>
    Task UpdateCoveragePlanBranchValueObject(Guid branchId, string branchCode, string branchName, bool? active);
    Task UpdateCoveragePlanCurrencyAsync(Guid currencyId, string currencyCode, string currencyName);
    Task UpdateCoveragePlanInsuranceProviderAsync(Guid providerId, string providerCode, string providerName);
    Task UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName);

    /// <summary>
    /// This returns an IQueryable rather than a list, so the caller can keep composing filters and
    /// nothing runs until the query is enumerated.
    /// </summary>
    Task<IQueryable<CoveragePlanEntity>> CreateFilteredQueryAsync(CoveragePlanCreateFilteredQueryArgs args);
    Task DeleteManyAsync(List<Guid> ids);

    Task BulkInsertOrUpdateAsync(List<CoveragePlanEntity> entities);
    Task<IQueryable<CoveragePlanEntity>> CreateFilteredQueryForLinkedRequirementsAsync(CoveragePlanCreateFilteredQueryArgs args);
}
