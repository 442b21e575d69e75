/*
 * Contract for fetching an ABP IdentityRole by role name within a given tenant id.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;
using Volo.Abp.Identity;

namespace gardenor.lims.adminpanel.IdentityServer.Roles;

public interface IRoleManager : IDomainService
{
    Task<IdentityRole> GetRoleByTenantNamesync(string roleName, Guid tenantId);
}
