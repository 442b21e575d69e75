/*
 * Adds bulk updates of the country or state name stored on cities.
 */
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.City;

public interface ICityRepository : IRepository<CityEntity, Guid>
{
    Task UpdateCityCountryAsync(Guid id, string name);
    Task UpdateCityStateAsync(Guid id, string name);
}
