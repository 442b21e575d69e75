/*
 * Declares the domain operations for additional-info types: lookup by id, a filtered query built
 * from an args object, a queryable scoped by an entity type string, create, update from args, and
 * delete by id.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfoType;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.AdditionalInfoType;

public interface IAdditionalInfoTypeManager : IDomainService
{
    Task<Result<AdditionalInfoTypeEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<AdditionalInfoTypeEntity>>> CreateFilteredQuery(AdditionalInfoTypeCreateFilteredQueryArgs args);
    Task<IQueryable<AdditionalInfoTypeEntity>> GetQueryableAsync(string entityType);
    Task<Result<AdditionalInfoTypeEntity>> CreateAsync(AdditionalInfoTypeEntity entity);
    Task<Result<AdditionalInfoTypeEntity>> UpdateAsync(AdditionalInfoTypeEntity entity, UpdateAdditionalInfoTypeArgs args);
    Task DeleteAsync(Guid id);
}
