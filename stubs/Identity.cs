// Stand-in for the ABP package Volo.Abp.Identity.Domain, which no registry serves: the user and role
// entities and the user manager members that src/ calls; a plain stand-in of a sign-in service, not
// a rebuild: a password is kept as its SHA-256 hash and roles as the user's role ids.
using System.Security.Cryptography;
using System.Text;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Services;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Identity;

public class IdentityUser : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public virtual Guid? TenantId { get; protected set; }
    public virtual string UserName { get; protected set; }
    public virtual string Email { get; protected set; }
    public virtual string PasswordHash { get; protected internal set; }
    public virtual ICollection<IdentityUserRole> Roles { get; protected set; } = new List<IdentityUserRole>();

    protected IdentityUser() { }

    public IdentityUser(Guid id, string userName, string email, Guid? tenantId = null) : base(id)
    {
        UserName = userName;
        Email = email;
        TenantId = tenantId;
    }
}

public class IdentityUserRole
{
    public virtual Guid RoleId { get; protected set; }

    protected IdentityUserRole() { }

    public IdentityUserRole(Guid roleId)
    {
        RoleId = roleId;
    }
}

public class IdentityRole : AggregateRoot<Guid>, IMultiTenant
{
    public virtual Guid? TenantId { get; protected set; }
    public virtual string Name { get; protected set; }

    protected IdentityRole() { }

    public IdentityRole(Guid id, string name, Guid? tenantId = null) : base(id)
    {
        Name = name;
        TenantId = tenantId;
    }
}

public class IdentityDataSeedResult
{
    public bool CreatedAdminUser { get; set; }
    public bool CreatedAdminRole { get; set; }
}

public class IdentityUserManager(IRepository<IdentityUser, Guid> userRepository, IRepository<IdentityRole, Guid> roleRepository)
    : DomainService
{
    public virtual Task<IdentityUser> FindByEmailAsync(string email)
        => userRepository.FirstOrDefaultAsync(u => u.Email == email);

    public virtual async Task<IdentityUser> CreateAsync(IdentityUser user, string password)
    {
        Check.NotNullOrEmpty(password, nameof(password));
        // This stub stores an unsalted SHA-256 hex digest and checks only that the password is not
        // empty. ASP.NET Core Identity hashes with its salted password hasher, runs the password
        // validators, and returns an IdentityResult rather than the user.
        user.PasswordHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
        return await userRepository.InsertAsync(user);
    }

    public virtual async Task AddToRoleAsync(IdentityUser user, string roleName)
    {
        var role = await roleRepository.FirstOrDefaultAsync(r => r.Name == roleName)
            ?? throw new AbpException($"Role {roleName} does not exist.");
        if (user.Roles.All(r => r.RoleId != role.Id))
        {
            user.Roles.Add(new IdentityUserRole(role.Id));
            await userRepository.UpdateAsync(user);
        }
    }
}
