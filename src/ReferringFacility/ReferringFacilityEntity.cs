/*
 * A tenant-scoped, audited referring facility with a name, an address and an active flag, plus an
 * entity version. Create fills all three fields from its arguments, while outside callers can only
 * read the properties.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.ReferringFacility;

public class ReferringFacilityEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string? Name { get; internal set; }
    public string? Address { get; internal set; }
    public bool IsActive { get; internal set; }
    /// <summary>
    /// Required by IHasEntityVersion; nothing shown here sets it, so a new instance starts at zero.
    /// </summary>
    public int EntityVersion { get; internal set; }
    private ReferringFacilityEntity(){}
    /// <summary>
    /// Unlike Create, this leaves Name and Address null and IsActive false.
    /// </summary>
    public ReferringFacilityEntity(Guid id) : base(id) { }
    public static ReferringFacilityEntity Create(Guid id, string name, string address, bool isActive)
    {

        return new ReferringFacilityEntity(id)
        {
            Name = name,
            Address = address,
            IsActive = isActive,
        };
    }
}
