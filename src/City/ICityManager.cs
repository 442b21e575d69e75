/*
 * Declares city operations: lookups by id, by state and by country, a state-scoped queryable with
 * an optional name filter, create, rename and delete, and bulk updates of the state or country
 * name held on cities, keyed by id.
 */
using Volo.Abp.Domain.Services;
using FluentResults;

namespace gardenor.lims.adminpanel.City;

public interface ICityManager : IDomainService
{
    Task<Result<CityEntity>> GetAsync(Guid id);
    Task<Result<List<CityEntity>>> GetAllByStateIdAsync(Guid id);
    Task<Result<List<CityEntity>>> GetAllByCountryIdAsync(Guid id);
    Task<Result<IQueryable<CityEntity>>> GetQueryableByStateIdAsync(Guid stateId, string? cityName = null);
    Task<Result<CityEntity>> CreateAsync(CityEntity entity);
    Task<Result<CityEntity>> UpdateAsync(CityEntity entity, string? cityName = null);
    Task<Result> UpdateCitiesStateNameAsync(Guid id, string name);
    Task<Result> UpdateCitiesCountryNameAsync(Guid id, string name);
    Task DeleteAsync(Guid id);
}
