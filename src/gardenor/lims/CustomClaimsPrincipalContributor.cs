/*
 * Adds claims while ABP builds a user's claims principal. It puts an empty BranchId claim on the
 * first identity and, for a tenant user who lacks one, a TenantName claim looked up in the tenant
 * store.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Security.Claims;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims;

public class CustomClaimsPrincipalContributor : IAbpClaimsPrincipalContributor, ITransientDependency
{
    public async Task ContributeAsync(AbpClaimsPrincipalContributorContext context)
    {
        var identity = context.ClaimsPrincipal.Identities.FirstOrDefault();

        Guid? userId = identity?.FindUserId();

        // متضمين أن BranchId موجود حتى لو فاضي
        identity.AddClaim(new Claim("BranchId", string.Empty));


        //add Tenant Name To Payload Mul-Tanant
        string existingTenantName = identity?.Claims.FirstOrDefault(x => x.Type == "TenantName")?.Value;
        // Skipping when TenantName already exists keeps repeated runs from adding a second claim.
        // Host users without a tenant id get none.
        if (userId != null && identity != null && identity.FindTenantId() != null && existingTenantName == null)
        {

            var tenantStore = context.ServiceProvider.GetRequiredService<ITenantStore>();

            var tenantName = (await tenantStore.FindAsync(identity.FindTenantId().Value))?.Name;

            // An unknown tenant adds nothing.
            if (tenantName != null)
            {
                identity.AddClaim(new Claim("TenantName", tenantName));
            }
        }

    }
}
