using gardenor.lims.adminpanel.City;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class CityRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, CityEntity, Guid>(dbContextProvider), ICityRepository
{
    /// <summary>Rewrites the copied country name on every city of the country with this id.</summary>
    public async Task UpdateCityCountryAsync(Guid id, string name)
    {
        var cities = await (await GetQueryableAsync()).Where(x => x.Country.CountryId == id).ToListAsync();
        cities.ForEach(x => x.Country.CountryName = name);
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>Rewrites the copied state name on every city of the state with this id.</summary>
    public async Task UpdateCityStateAsync(Guid id, string name)
    {
        var cities = await (await GetQueryableAsync()).Where(x => x.State.StateId == id).ToListAsync();
        cities.ForEach(x => x.State.StateName = name);
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
