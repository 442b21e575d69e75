/*
 * Defines a tenant-scoped, fully audited title with an optional name and code. The constructor is
 * private, so Create is the only way to build one.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Title;

public class TitleEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string? Name { get; internal set; }
    public string? Code { get; internal set; }
    public int EntityVersion { get; internal set; }

    private TitleEntity(Guid id)
        : base(id)
    {
    }

    /// <summary>
    /// TenantId and EntityVersion keep their default values here.
    /// </summary>
    static public TitleEntity Create(Guid id, string? name, string? code)
    {
        return new TitleEntity(id)
        {
            Name = name,
            Code = code
        };
    }
}
