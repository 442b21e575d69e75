/*
 * Each method matches regions by the copied country, state or city id. It sets the new name in
 * place on the loaded owned object, saves at once, and hands the changed regions back.
 */
using gardenor.lims.adminpanel.Region;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

/// <summary>Each bulk method rewrites a copied name on every region holding that id and returns those regions.</summary>
public class RegionRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, RegionEntity, Guid>(dbContextProvider), IRegionRepository
{
    public async Task<IQueryable<RegionEntity>> UpdateRegionCountryAsync(Guid id, string name)
    {
        // Only the name changes and the id stays, so a second call with the same id finds the same
        // regions.
        var regions = await (await GetQueryableAsync()).Where(x => x.Country.CountryId == id).ToListAsync();
        regions.ForEach(x => x.Country.CountryName = name);
        await (await GetDbContextAsync()).SaveChangesAsync();
        // The returned IQueryable runs over this loaded list in memory, not against the database,
        // and holds the tracked entities.
        return regions.AsQueryable();
    }

    public async Task<IQueryable<RegionEntity>> UpdateRegionStateAsync(Guid id, string name)
    {
        var regions = await (await GetQueryableAsync()).Where(x => x.State.StateId == id).ToListAsync();
        regions.ForEach(x => x.State.StateName = name);
        await (await GetDbContextAsync()).SaveChangesAsync();
        return regions.AsQueryable();
    }

    public async Task<IQueryable<RegionEntity>> UpdateRegionCityAsync(Guid id, string name)
    {
        var regions = await (await GetQueryableAsync()).Where(x => x.City.CityId == id).ToListAsync();
        regions.ForEach(x => x.City.CityName = name);
        await (await GetDbContextAsync()).SaveChangesAsync();
        return regions.AsQueryable();
    }
}
