/*
 * Tests the country, state, city and region managers, each in its own test. The tests cover names
 * that must be unique within the parent scope, search that ignores case and surrounding spaces,
 * and renames that publish an update event carrying the tenant and the parent names. They also
 * cover bulk renames that rewrite the copies of parent names stored on child rows. Host users with
 * no current tenant are checked for countries and cities, and the events they trigger carry an
 * empty tenant id.
 */
using gardenor.lims.adminpanel.City;
using gardenor.lims.adminpanel.Country;
using gardenor.lims.adminpanel.LocalEventArgs.City;
using gardenor.lims.adminpanel.LocalEventArgs.Country;
using gardenor.lims.adminpanel.LocalEventArgs.Region;
using gardenor.lims.adminpanel.LocalEventArgs.State;
using gardenor.lims.adminpanel.Region;
using gardenor.lims.adminpanel.State;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class PlacesTests : AdminpanelTestBase
{
    /// <summary>
    /// These parent ids are shared by the state, city and region tests. They are static, so every
    /// test in the class sees the same values. Only the ids are passed; no country, state or city
    /// rows are created for them.
    /// </summary>
    private static readonly Guid CountryA = Guid.NewGuid(), CountryB = Guid.NewGuid();
    private static readonly Guid StateA = Guid.NewGuid(), StateA2 = Guid.NewGuid(), StateB = Guid.NewGuid();
    private static readonly Guid CityA = Guid.NewGuid(), CityB = Guid.NewGuid();

    [Fact]
    public async Task Countries_are_created_filtered_renamed_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<ICountryManager>();
        var syria = (await manager.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Syria"))).Value;
        var jordan = (await manager.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Jordan"))).Value;

        var taken = await manager.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Syria"));
        Assert.Equal("Country with name 'Syria' already exists.", taken.Errors.Single().Message);
        // The query " SYR", with a leading space and capitals, still finds the row, so the filter
        // is trimmed and compared without regard to case.
        Assert.Equal(syria.Id, Assert.Single((await manager.CreateFilteredQuery(" SYR")).Value).Id);

        // The failed rename publishes nothing, which is why the successful rename that follows
        // leaves exactly one update event.
        Assert.True((await manager.UpdateAsync(jordan, "Syria")).IsFailed);
        Assert.True((await manager.UpdateAsync(jordan, "Lebanon")).IsSuccess);
        var published = Assert.Single(Published<CountryUpdatedLocalEto>());
        // Besides the new name, the event carries the tenant and the user from the signed-in
        // context.
        Assert.Equal((TenantA, jordan.Id, "Lebanon", UserId), (published.TenantId, published.CountryId, published.CountryName, published.CurrentUser.Id));
        Assert.Single((await manager.CreateFilteredQuery("leb")).Value);

        await manager.DeleteAsync(syria.Id);
        Assert.Equal("Lebanon", Assert.Single(await manager.GetQueryableAsync()).CountryName);

        // A host user, with no current tenant, updates a host country.
        using (ChangeTenant(null))
        {
            var iraq = (await manager.CreateAsync(CountryEntity.Create(Guid.NewGuid(), "Iraq"))).Value;
            Assert.True((await manager.UpdateAsync(iraq, "Republic of Iraq")).IsSuccess);
            // [^1] takes the newest event. With no current tenant, the event's tenant id is
            // Guid.Empty.
            Assert.Equal(Guid.Empty, Published<CountryUpdatedLocalEto>()[^1].TenantId);
        }
    }

    [Fact]
    public async Task States_are_unique_within_a_country_and_take_its_new_name()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IStateManager>();
        var damascus = (await manager.CreateAsync(StateEntity.Create(StateA, "Damascus", CountryA, "Syria"))).Value;
        await manager.CreateAsync(StateEntity.Create(StateA2, "Aleppo", CountryA, "Syria"));
        // The same state name under another country id succeeds, so state names only have to be
        // unique within one country.
        Assert.True((await manager.CreateAsync(StateEntity.Create(StateB, "Damascus", CountryB, "Jordan"))).IsSuccess);
        var taken = await manager.CreateAsync(StateEntity.Create(Guid.NewGuid(), "Damascus", CountryA, "Syria"));
        Assert.Equal("State with name 'Damascus' already exists.", taken.Errors.Single().Message);

        Assert.Equal(2, (await manager.GetAllByCountryIdAsync(CountryA)).Value.Count);
        // Filtering within one country by a partial lower-case name returns only the matching
        // state.
        Assert.Equal(StateA2, Assert.Single((await manager.GetQueryableByCountryIdAsync(CountryA, "alep")).Value).Id);

        Assert.True((await manager.UpdateAsync(damascus, "Aleppo")).IsFailed);
        await manager.UpdateAsync(damascus, "Rif Dimashq");
        // The event carries the state's country id and the country name stored on the state, which
        // is still the name given at creation.
        var published = Assert.Single(Published<StateUpdatedLocalEto>());
        Assert.Equal((TenantA, StateA, "Rif Dimashq", CountryA, "Syria"),
            (published.TenantId, published.StateId, published.StateName, published.CountryId, published.CountryName));

        // Rewrites the stored copy of the country name on each state under CountryA. StateB, which
        // sits under CountryB, keeps "Jordan", as the last assertion checks.
        await manager.UpdateStatesCountryNameAsync(CountryA, "Syrian Arab Republic");
        var renamed = (await manager.GetQueryableByCountryIdAsync(CountryA)).Value.Where(x => x.Country.CountryName == "Syrian Arab Republic");
        Assert.Equal(2, renamed.Count());
        Assert.Equal("Jordan", (await manager.GetAsync(StateB)).Value.Country.CountryName);
    }

    [Fact]
    public async Task Cities_are_unique_within_a_country_and_take_new_state_and_country_names()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<ICityManager>();
        var homs = (await manager.CreateAsync(CityEntity.Create(CityA, "Homs", StateA, "Homs", CountryA, "Syria"))).Value;
        await manager.CreateAsync(CityEntity.Create(Guid.NewGuid(), "Hama", StateA2, "Hama", CountryA, "Syria"));
        // The same city name under another country succeeds.
        Assert.True((await manager.CreateAsync(CityEntity.Create(CityB, "Homs", StateB, "Irbid", CountryB, "Jordan"))).IsSuccess);
        // Under another state of the same country the name is still taken.
        var taken = await manager.CreateAsync(CityEntity.Create(Guid.NewGuid(), "Homs", StateA2, "Hama", CountryA, "Syria"));
        Assert.Equal("City with name 'Homs' already exists.", taken.Errors.Single().Message);

        Assert.Equal(CityA, Assert.Single((await manager.GetAllByStateIdAsync(StateA)).Value).Id);
        Assert.Equal(2, (await manager.GetAllByCountryIdAsync(CountryA)).Value.Count);
        // State-scoped queries see only the cities of that state. "hama" under StateA finds
        // nothing, while " HAM" under StateA2 matches once it is trimmed and compared without
        // regard to case.
        Assert.Empty((await manager.GetQueryableByStateIdAsync(StateA, "hama")).Value);
        Assert.Single((await manager.GetQueryableByStateIdAsync(StateA2, " HAM")).Value);

        Assert.True((await manager.UpdateAsync(homs, "Hama")).IsFailed);
        await manager.UpdateAsync(homs, "Homs City");
        var published = Assert.Single(Published<CityUpdatedLocalEto>());
        Assert.Equal((TenantA, CityA, "Homs City", StateA, "Homs", CountryA, "Syria"),
            (published.TenantId, published.CityId, published.CityName, published.StateId, published.StateName, published.CountryId, published.CountryName));

        // These bulk renames select cities by state id and then by country id. The city under
        // StateB and CountryB keeps both of its old names, as checked below.
        await manager.UpdateCitiesStateNameAsync(StateA, "Homs Governorate");
        await manager.UpdateCitiesCountryNameAsync(CountryA, "Syrian Arab Republic");
        var cities = (await manager.GetQueryableByStateIdAsync(StateA)).Value
            .Where(x => x.State.StateName == "Homs Governorate" && x.Country.CountryName == "Syrian Arab Republic");
        Assert.Single(cities);
        Assert.Equal(2, (await manager.GetAllByCountryIdAsync(CountryA)).Value.Count(x => x.Country.CountryName == "Syrian Arab Republic"));
        Assert.Equal(("Irbid", "Jordan"), ((await manager.GetAsync(CityB)).Value.State.StateName, (await manager.GetAsync(CityB)).Value.Country.CountryName));

        // A host user, with no current tenant, updates a host city.
        using (ChangeTenant(null))
        {
            var mosul = (await manager.CreateAsync(CityEntity.Create(Guid.NewGuid(), "Mosul", StateA, "Nineveh", CountryA, "Iraq"))).Value;
            Assert.True((await manager.UpdateAsync(mosul, "Al Mosul")).IsSuccess);
            Assert.Equal(Guid.Empty, Published<CityUpdatedLocalEto>()[^1].TenantId);
        }
    }

    [Fact]
    public async Task Regions_are_unique_within_a_city_and_take_new_city_state_and_country_names()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IRegionManager>();
        // Region names are unique within a city. The same name under CityB succeeds, while a
        // repeat under CityA fails.
        var old = (await manager.CreateAsync(RegionEntity.Create(Guid.NewGuid(), "Old Town", CityA, "Homs", StateA, "Homs", CountryA, "Syria"))).Value;
        await manager.CreateAsync(RegionEntity.Create(Guid.NewGuid(), "Waer", CityA, "Homs", StateA, "Homs", CountryA, "Syria"));
        var other = (await manager.CreateAsync(RegionEntity.Create(Guid.NewGuid(), "Old Town", CityB, "Irbid", StateB, "Irbid", CountryB, "Jordan"))).Value;
        var taken = await manager.CreateAsync(RegionEntity.Create(Guid.NewGuid(), "Old Town", CityA, "Homs", StateA, "Homs", CountryA, "Syria"));
        Assert.Equal("Region with name 'Old Town' already exists.", taken.Errors.Single().Message);

        Assert.Equal(2, (await manager.GetAllByCityIdAsync(CityA)).Value.Count);
        Assert.Equal(2, (await manager.GetAllByStateIdAsync(StateA)).Value.Count);
        Assert.Equal(other.Id, Assert.Single((await manager.GetAllByCountryIdAsync(CountryB)).Value).Id);
        // The query "wa " has a trailing space, so it only matches "Waer" because the filter is
        // trimmed.
        Assert.Equal("Waer", Assert.Single((await manager.GetQueryableByCityIdAsync(CityA, "wa ")).Value).RegionName);

        Assert.True((await manager.UpdateAsync(old, "Waer")).IsFailed);
        await manager.UpdateAsync(old, "Old City");
        // Exactly one update event exists at this point: the failed rename onto "Waer" added none.
        Assert.Equal((old.Id, "Old City", TenantA), Assert.Single(Published<RegionUpdatedLocalEto>().Select(e => (e.RegionId, e.RegionName, e.TenantId))));
        Assert.Single(await manager.GetQueryableAsync(), x => x.RegionName == "Old City");

        await manager.UpdateRegionsCityNameAsync(CityA, "Homs City");
        await manager.UpdateRegionsStateNameAsync(StateA, "Homs Governorate");
        await manager.UpdateRegionsCountryNameAsync(CountryA, "Syrian Arab Republic");
        // Each bulk rename publishes one event a region it rewrote.
        var events = Published<RegionUpdatedLocalEto>().Skip(1).ToList();
        // Three bulk renames, each rewriting the two regions under CityA, StateA and CountryA,
        // give 3 × 2 = 6 events. The region under CityB matches none of the ids.
        Assert.Equal(6, events.Count);
        // The last event already carries all three new names, so each bulk rename builds on the
        // row as the previous rename left it.
        Assert.Equal(("Homs City", "Homs Governorate", "Syrian Arab Republic"), (events[^1].CityName, events[^1].StateName, events[^1].CountryName));
        var regions = (await manager.GetQueryableAsync()).Where(x =>
            x.City.CityName == "Homs City" && x.State.StateName == "Homs Governorate" && x.Country.CountryName == "Syrian Arab Republic");
        Assert.Equal(2, regions.Count());

        // Deleting one of the two regions under CityA leaves the other.
        await manager.DeleteAsync(old.Id);
        Assert.Single((await manager.GetAllByCityIdAsync(CityA)).Value);
    }
}
