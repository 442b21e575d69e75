/*
 * Declares country operations: lookup by id, a query with an optional name filter, a raw
 * queryable, create, update with an optional new name, and delete.
 */
using FluentResults;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Country;

public interface ICountryManager : IDomainService
{
    Task<Result<CountryEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<CountryEntity>>> CreateFilteredQuery(string? name = null);
    Task<IQueryable<CountryEntity>> GetQueryableAsync();
    Task<Result<CountryEntity>> CreateAsync(CountryEntity entity);
    Task<Result<CountryEntity>> UpdateAsync(CountryEntity entity, string? countryName = null);
    Task DeleteAsync(Guid id);
}
