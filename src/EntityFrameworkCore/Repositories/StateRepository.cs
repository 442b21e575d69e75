/*
 * Sets the new country name on the copied country of every state with that country id, then saves
 * at once. States of other countries stay untouched.
 */
using gardenor.lims.adminpanel.State;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class StateRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, StateEntity, Guid>(dbContextProvider), IStateRepository
{
    /// <summary>Rewrites the copied country name on every state of the country with this id.</summary>
    public async Task UpdateStateCountryAsync(Guid id, string name)
    {
        // No match leaves the list empty, and nothing is saved.
        var states = await (await GetQueryableAsync()).Where(x => x.Country.CountryId == id).ToListAsync();
        states.ForEach(x => x.Country.CountryName = name);
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
