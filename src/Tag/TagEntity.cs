/*
 * Defines a tenant-scoped, fully audited tag whose data is a name. Create takes a non-nullable
 * name, although the property itself stays nullable.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Tag;

public class TagEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string? Name { get; internal set; }
    public int EntityVersion { get; internal set; }

    private TagEntity(Guid id)
        : base(id)
    {
    }

    static public TagEntity Create(Guid id, string name)
    {
        return new TagEntity(id)
        {
            Name = name,
        };
    }
}
