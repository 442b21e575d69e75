/*
 * Declares the coverage plan contract: lookups by id, name and provider, filtered queries, create
 * and update, activation toggling, logs, and single or batch deletion. Several update methods take
 * a related price list's, currency's, insurance provider's or branch's id together with its code
 * and name, and return a plain Result. The requirements form update takes a provider id and an
 * optional form id and name.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.CoveragePlan;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.CoveragePlan;

public interface ICoveragePlanManager : IDomainService
{
    Task<Result<CoveragePlanEntity>> GetAsync(Guid id);
    Task<Result<CoveragePlanEntity>> GetByNameAsync(string name);
    Task<Result<IQueryable<CoveragePlanEntity>>> CreateFilteredQuery(CoveragePlanCreateFilteredQueryArgs args);
    Task<IQueryable<CoveragePlanEntity>> GetQueryableAsync();
    Task<Result<IQueryable<CoveragePlanEntity>>> GetQueryableByProviderIdAsync(Guid providerId);

    Task<Result<CoveragePlanEntity>> CreateAsync(CoveragePlanEntity entity);
    Task<Result<IQueryable<CoveragePlanLogValueObject>>> GetCoveragePlanLogListByCoveragePlanIdAsync(Guid id);
    Task<Result<CoveragePlanEntity>> UpdateAsync(CoveragePlanEntity entity, UpdateCoveragePlanArgs args);
    Task<Result> UpdateCoveragePlanPriceListsAsync(Guid priceListId, string priceListCode, string priceListName);
    Task<Result> UpdateCoveragePlanCurrencyAsync(Guid currencyId, string currencyCode, string currencyName);
    Task<Result> UpdateCoveragePlanInsuranceProviderAsync(Guid providerId, string providerCode, string providerName);
    /// <summary>
    /// Both requirements form arguments default to null.
    /// </summary>
    Task<Result> UpdateCoveragePlanLinkedRequirementsFormAsync(Guid providerId, Guid? linkedRequirementsFormId = null, string? linkedRequirementsFormName = null);
    Task<Result> UpdateCoveragePlanBranchValueObject(Guid branchId, string branchCode, string branchName, bool? active);
    Task<Result<CoveragePlanEntity>> ToggleCoveragePlanActivationAsync(Guid id, bool isActive);
    /// <summary>
    /// This method and AddCoveragePlanLog are synchronous: they take and return the entity without
    /// a Task, so they do no awaited repository work.
    /// </summary>
    Result<CoveragePlanEntity> AddCoveragePlanBranchesList(CoveragePlanEntity entity, IReadOnlyCollection<CoveragePlanBranchValueObject> branches);
    Result<CoveragePlanEntity> AddCoveragePlanLog(CoveragePlanEntity entity, CoveragePlanLogValueObject coveragePlanLog);
    Task DeleteAsync(Guid id);
    /// <summary>
    /// Unlike DeleteAsync, the batch delete returns a Result.
    /// </summary>
    Task<Result> DeleteManyAsync(List<Guid> ids);
    Task<Result<IQueryable<CoveragePlanEntity>>> CreateFilteredQueryForLinkedRequirementsAsync(CoveragePlanCreateFilteredQueryArgs args);
    Task<Result<IQueryable<CoveragePlanEntity>>> GetQueryableByInsuranceProviderIdAsync(Guid insuranceProviderId, string? coveragePlanName = null);
}
