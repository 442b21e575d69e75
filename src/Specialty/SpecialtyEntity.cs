/*
 * Defines a tenant-scoped, fully audited specialty record whose only own data is an optional name.
 * The constructor is private, so Create is the only way to build one.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Specialty;

public class SpecialtyEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string? Name { get; internal set; }
    public int EntityVersion { get; internal set; }

    private SpecialtyEntity(Guid id)
        : base(id)
    {
    }

    static public SpecialtyEntity Create(Guid id, string? name)
    {
        return new SpecialtyEntity(id)
        {
            Name = name,
        };
    }
}
