/*
 * Checks, on the test base's two tenants, that the lab-user seeder adds a user and an admin role
 * only on its first run and that role look-ups by tenant and name do not cross tenants. It also
 * checks that localization texts stored in the database are returned by the adminpanel localizer
 * for their culture, with English texts used for other cultures and for keys that have no stored
 * text.
 */
using System.Globalization;
using gardenor.lims.adminpanel.Data;
using gardenor.lims.adminpanel.IdentityServer.Roles;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalizationText;
using gardenor.lims.adminpanel.LocalizationText.Contributors;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Identity;
using Volo.Abp.Localization;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class IdentityTests : AdminpanelTestBase
{
    [Fact]
    public async Task Glab_user_seeding_creates_the_account_with_the_admin_role_once()
    {
        var seeder = GetRequiredService<IGlabUserDataSeeder>();

        var first = await seeder.SeedAsync("lab@example.com", "1q2w3E*", TenantA);
        // The second run uses the same email and tenant and is expected to report that it created
        // neither the user nor the role, so seeding can be repeated without duplicates.
        var second = await seeder.SeedAsync("lab@example.com", "1q2w3E*", TenantA);

        Assert.True(first.CreatedAdminUser && first.CreatedAdminRole);
        Assert.False(second.CreatedAdminUser || second.CreatedAdminRole);
        using (ChangeTenant(TenantA))
        {
            // Inside TenantA, exactly one user is expected, and it holds one role: the admin role
            // of TenantA.
            var user = Assert.Single(await GetRequiredService<IRepository<IdentityUser, Guid>>().GetListAsync());
            var role = await GetRequiredService<IRoleManager>().GetRoleByTenantNamesync("admin", TenantA);
            Assert.Equal(role.Id, Assert.Single(user.Roles).RoleId);
            Assert.Equal(TenantA, user.TenantId);
        }
    }

    [Fact]
    public async Task Role_look_up_stays_within_the_tenant()
    {
        await GetRequiredService<IGlabUserDataSeeder>().SeedAsync("b@example.com", "1q2w3E*", TenantB);

        using (ChangeTenant(TenantA))
        {
            // From inside TenantA, TenantB's admin role is not found even though TenantB is
            // passed, so the look-up is expected to stay inside the current tenant.
            Assert.Null(await GetRequiredService<IRoleManager>().GetRoleByTenantNamesync("admin", TenantB));
        }
        using (ChangeTenant(TenantB))
        {
            Assert.Null(await GetRequiredService<IRoleManager>().GetRoleByTenantNamesync("doctor", TenantB));
            Assert.Equal(TenantB, (await GetRequiredService<IRoleManager>().GetRoleByTenantNamesync("admin", TenantB)).TenantId);
        }
    }

    [Fact]
    public async Task A_text_stored_in_the_database_is_what_the_localizer_returns_in_its_culture()
    {
        // The Arabic text is stored only for culture ar, and English keeps its own text for the
        // same key, as the en check at the end shows.
        await GetRequiredService<IRepository<LocalizationTextEntity, Guid>>().InsertAsync(new LocalizationTextEntity
        {
            CultureName = "ar", Key = "ErrorCode:Adminpanel:416", Value = "بيانات البوابة غير صحيحة"
        });
        var localizer = GetRequiredService<IStringLocalizer<adminpanelResource>>();
        // A look-up by key, before any fill of all the texts, reads the stored texts too.
        var contributor = GetRequiredService<IOptions<AbpLocalizationOptions>>().Value.Resources.Get<adminpanelResource>()
            .Contributors.OfType<DbLocalizationResourceContributor>().Single();
        Assert.Equal("بيانات البوابة غير صحيحة", contributor.GetOrNull("ar", "ErrorCode:Adminpanel:416")?.Value);

        using (CultureHelper.Use("ar"))
        {
            Assert.Equal("بيانات البوابة غير صحيحة", localizer["ErrorCode:Adminpanel:416"].Value);
            // Keys with no text of that culture fall back to the English file.
            Assert.Equal("The Raise could not be applied.", localizer["ErrorCode:Adminpanel:422", "Raise"].Value);
        }
        using (CultureHelper.Use("en"))
        {
            Assert.Equal("The portal login data is not valid.", localizer["ErrorCode:Adminpanel:416"].Value);
        }
    }
}
