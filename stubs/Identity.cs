// Stand-in for the ABP package Volo.Abp.Identity.Domain, which no registry serves: the user and role
// entities and the user manager members that src/ calls; a plain stand-in of a sign-in service, not
// a rebuild.
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Services;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Identity;

public class IdentityUser : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public virtual Guid? TenantId { get; protected set; }
    public virtual string UserName { get; protected set; }
    public virtual string Email { get; protected set; }

    protected IdentityUser() { }

    public IdentityUser(Guid id, string userName, string email, Guid? tenantId = null) : base(id)
    {
        UserName = userName;
        Email = email;
        TenantId = tenantId;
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

public class IdentityUserManager : DomainService
{
}
