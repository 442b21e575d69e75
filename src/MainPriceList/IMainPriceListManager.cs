/*
 * Domain-service contract for main price lists, covering get by id or name, queries, create,
 * update, activation, log reads and appends, and deletion. Filtering takes optional primitive
 * arguments instead of an args object.
 */
using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.MainPriceList;

public interface IMainPriceListManager : IDomainService
{
    Task<Result<MainPriceListEntity>> GetAsync(Guid id);
    /// <summary>
    /// Each filter defaults to null, so any of them can be left out of the call.
    /// </summary>
    Task<Result<IQueryable<MainPriceListEntity>>> CreateFilteredQuery(string? code = null, string? name = null, bool? activeStatus = null);
    Task<IQueryable<MainPriceListEntity>> GetQueryableAsync();
    Task<Result<MainPriceListEntity>> CreateAsync(MainPriceListEntity entity);
    Task<Result<IQueryable<MainPriceListLogValueObject>>> GetMainPriceListLogListByMainPriceListIdAsync(Guid id);
    /// <summary>
    /// Name and note both default to null, so either can be omitted.
    /// </summary>
    Task<Result<MainPriceListEntity>> UpdateAsync(MainPriceListEntity entity, string? name = null, string? note = null);
    Task<Result> DeactivateMainPriceListAsync(MainPriceListEntity entity);
    Task<Result> ActivateMainPriceListAsync(MainPriceListEntity entity);
    Task<Result<MainPriceListEntity>> GetMainPriceListByNameAsync(string name);
    Task DeleteAsync(Guid id);
    /// <summary>
    /// This is synchronous, takes the entity and a log value object, and returns the entity in a
    /// Result, so it does no awaited work.
    /// </summary>
    Result<MainPriceListEntity> AddMainPriceListLog(MainPriceListEntity entity, MainPriceListLogValueObject mainPriceListLog);
}
