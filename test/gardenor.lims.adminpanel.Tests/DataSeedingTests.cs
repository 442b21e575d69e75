/*
 * Runs the lab user seeder and then the data seeder for `TenantA`, and checks what lands in the
 * store. It covers global lookup enums, tenant lookups, a default place, currency, insurance
 * provider, coverage plan, and the admin role's list of roles. The data seeder runs twice, and
 * each single-row assertion shows the second run adds no duplicates. Tenant rows are read inside
 * `ChangeTenant(TenantA)`. The enum lookups are read without it. A second test stores a default
 * price list first and checks that the plan reuses it.
 */
using gardenor.lims.adminpanel.AdditionalInfoType;
using gardenor.lims.adminpanel.Country;
using gardenor.lims.adminpanel.CoveragePlan;
using gardenor.lims.adminpanel.Currency;
using gardenor.lims.adminpanel.Data;
using gardenor.lims.adminpanel.EnumEntity;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Args.MainPriceList;
using gardenor.lims.adminpanel.InsuranceProvider;
using gardenor.lims.adminpanel.MainPriceList;
using gardenor.lims.adminpanel.Region;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Identity;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class DataSeedingTests : AdminpanelTestBase
{
    /// <summary>Reads in a scope of its own, as the seeder writes in one.</summary>
    private async Task<List<T>> ListAsync<T>() where T : class, Volo.Abp.Domain.Entities.IEntity
    {
        // The list is awaited before the method returns, so the repository is used while the scope
        // is still alive.
        using var scope = Application.ServiceProvider.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IRepository<T>>().GetListAsync();
    }

    [Fact]
    public async Task Seeding_fills_lookups_places_and_defaults_once_and_lists_every_role_for_the_admin()
    {
        // Seeds the admin user for `TenantA` before the data seeder runs. The admin role checked
        // below is then found within `TenantA`.
        await GetRequiredService<IGlabUserDataSeeder>().SeedAsync("admin@lab.test", "1q2w3E*", TenantA);
        using (ChangeTenant(TenantA))
        {
            // An extra "doctor" role is stored in `TenantA` before seeding, so it must show up
            // next to "admin" in the admin role's list.
            await GetRequiredService<IRepository<IdentityRole>>().InsertAsync(new IdentityRole(Guid.NewGuid(), "doctor", TenantA));
        }

        // Seeding twice in a row tests that the seeder is repeatable. Every `Assert.Single` below
        // would fail if the second run added rows.
        await GetRequiredService<IDataSeeder>().SeedAsync(new DataSeedContext(TenantA));
        await GetRequiredService<IDataSeeder>().SeedAsync(new DataSeedContext(TenantA));

        // `Enum.GetNames` lists names in order of their values. Matching it after ordering by `Id`
        // shows each log type row's `Id` follows its enum value.
        Assert.Equal(Enum.GetNames<LogTypeEnum>(), (await ListAsync<LogTypeEnumEntity>()).OrderBy(e => e.Id).Select(e => e.Name));
        // Priority and obligatoriness rows are read without switching tenant.
        Assert.Equal("1", Assert.Single(await ListAsync<PriorityEnumEntity>()).Code);
        Assert.Equal("None", Assert.Single(await ListAsync<ObligatorinessEnumEntity>(), e => e.Id == 0).Name);
        using (ChangeTenant(TenantA))
        {
            // Exactly seven additional info types are seeded for the tenant.
            Assert.Equal(7, (await ListAsync<AdditionalInfoTypeEntity>()).Count);
            Assert.Equal("Egypt", Assert.Single(await ListAsync<CountryEntity>()).CountryName);
            var region = Assert.Single(await ListAsync<RegionEntity>());
            // The region's city and state are both named "Cairo", and its country is "Egypt".
            Assert.Equal(("Cairo", "Cairo", "Egypt"), (region.City.CityName, region.State.StateName, region.Country.CountryName));
            var currency = Assert.Single(await ListAsync<CurrencyEntity>());
            var provider = Assert.Single(await ListAsync<InsuranceProviderEntity>());
            Assert.Equal("Cairo", provider.Address.CityName);
            var plan = Assert.Single(await ListAsync<CoveragePlanEntity>());
            Assert.True(plan.IsDefault);
            // The plan points at the one seeded provider and the one seeded currency.
            Assert.Equal((provider.Id, currency.Id), (plan.InsuranceProvider.InsuranceProviderId, plan.Currency.CurrencyId));
            Assert.Equal("System Default", plan.ParentCoveragePlan.PriceListName);
            // With no price list stored beforehand, the plan's parent list is named "System
            // Default" and its code starts with "Def".
            Assert.StartsWith("Def", plan.ParentCoveragePlan.PriceListCode);
            var admin = Assert.Single(await ListAsync<IdentityRole>(), r => r.Name == "admin");
            // The admin role's extra property holds every role name in the tenant, joined by
            // commas: "admin,doctor".
            Assert.Equal("admin,doctor", admin.GetProperty<string>("ChangesOnOtherRolePermissions"));
        }
    }

    [Fact]
    public async Task Seeding_builds_the_default_plan_on_the_default_price_list_already_stored()
    {
        // The price list is built outside any tenant scope and only inserted inside `TenantA`. It
        // has the name "System Default" and the code "L1".
        var list = MainPriceListEntity.Create(new CreateMainPriceListArgs { Id = Guid.NewGuid(), Name = "System Default", Code = "L1", ActiveStatus = true });
        await GetRequiredService<IGlabUserDataSeeder>().SeedAsync("admin@lab.test", "1q2w3E*", TenantA);
        using (ChangeTenant(TenantA))
        {
            await GetRequiredService<IRepository<MainPriceListEntity>>().InsertAsync(list);
        }

        await GetRequiredService<IDataSeeder>().SeedAsync(new DataSeedContext(TenantA));

        using (ChangeTenant(TenantA))
        {
            var plan = Assert.Single(await ListAsync<CoveragePlanEntity>()).ParentCoveragePlan;
            // The plan's parent is the stored list, matched by its `Id` and code "L1", rather than
            // a new "Def…" list.
            Assert.Equal((list.Id, "L1"), (plan.PriceListId, plan.PriceListCode));
        }
    }
}
