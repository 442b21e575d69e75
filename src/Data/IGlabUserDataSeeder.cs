/*
 * Contract for seeding a user from an email and a password, optionally under a tenant, that
 * returns ABP's IdentityDataSeedResult.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Volo.Abp.Identity;

namespace gardenor.lims.adminpanel.Data
{
    public interface IGlabUserDataSeeder
    {
        Task<IdentityDataSeedResult> SeedAsync(
            [NotNull] string glabUserEmail,
            [NotNull] string glabUserPassword,
            Guid? tenantId = default
        );
    }
}
