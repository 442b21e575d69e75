/*
 * Looks up identity roles through the generic role repository, matching a role by exact name
 * within one tenant.
 */
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Identity;

namespace gardenor.lims.adminpanel.IdentityServer.Roles;

public class RoleManager : DomainService, IRoleManager, ITransientDependency
{
    private readonly IRepository<IdentityRole, Guid> RoleRepository;

    public RoleManager(
    IRepository<IdentityRole, Guid> roleRepository
    )
    {
        RoleRepository = roleRepository;
    }

    /// <summary>
    /// Returns null when no role matches; because tenantId is non-nullable, roles with no tenant
    /// never match.
    /// </summary>
    public async Task<IdentityRole> GetRoleByTenantNamesync(string roleName, Guid tenantId)
    {
        return (await RoleRepository.GetQueryableAsync()).FirstOrDefault(r => r.Name == roleName && r.TenantId == tenantId);
    }
}
