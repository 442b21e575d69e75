/*
 * Switches to the given tenant and creates the admin role if it is absent. It then finds the user
 * by email or creates one with the password, and adds that user to the role. The result flags
 * report only what was newly created.
 */
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Guids;
using Volo.Abp.Identity;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Data;

/// <summary>
/// Makes sure that, under the given tenant, the account of the email exists with the admin role
/// that adminpanelDataSeederContributor expects.
/// </summary>
public class GlabUserDataSeeder(
    IGuidGenerator guidGenerator,
    ICurrentTenant currentTenant,
    IRepository<IdentityRole, Guid> roleRepository,
    IdentityUserManager userManager) : IGlabUserDataSeeder, ITransientDependency
{
    private const string AdminRoleName = "admin";

    public async Task<IdentityDataSeedResult> SeedAsync(string glabUserEmail, string glabUserPassword, Guid? tenantId = default)
    {
        var result = new IdentityDataSeedResult();
        // Role lookup, user lookup and user creation all run under tenantId; the previous tenant
        // comes back when the scope is disposed.
        using (currentTenant.Change(tenantId))
        {
            if (!await roleRepository.AnyAsync(r => r.Name == AdminRoleName))
            {
                await roleRepository.InsertAsync(new IdentityRole(guidGenerator.Create(), AdminRoleName, tenantId));
                result.CreatedAdminRole = true;
            }

            // An existing user keeps its password; glabUserPassword is used only when creating the
            // user.
            var user = await userManager.FindByEmailAsync(glabUserEmail);
            if (user == null)
            {
                user = await userManager.CreateAsync(
                    new IdentityUser(guidGenerator.Create(), glabUserEmail, glabUserEmail, tenantId), glabUserPassword);
                result.CreatedAdminUser = true;
            }
            // Runs for new and existing users alike.
            await userManager.AddToRoleAsync(user, AdminRoleName);
        }
        return result;
    }
}
