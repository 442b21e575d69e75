/*
 * Tenant-scoped identity type with a name and an entity version; Create sets only Id and Name,
 * leaving TenantId and EntityVersion at their defaults.
 */
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.IdentityType;

public class IdentityTypeEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    
    public string Name { get; internal set; }

    public int EntityVersion { get; internal set; }

    private IdentityTypeEntity() { }

    private IdentityTypeEntity(Guid id) : base(id) { }

    public static IdentityTypeEntity Create(Guid id, string name)
    {
         return new IdentityTypeEntity(id)
        {
            Name = name
        };
    }
}
