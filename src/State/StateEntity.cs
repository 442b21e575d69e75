/*
 * Defines a tenant-scoped, audited state with its country embedded as a value object. Create
 * builds both from an id, a name and the country fields.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.State;

public class StateEntity : FullAuditedEntity<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string StateName { get; internal set; }

    public StateCountryValueObject Country { get; internal set; }

    public int EntityVersion { get; internal set; }

    private StateEntity()
    {
    }

    private StateEntity(Guid id)
        : base(id)
    {
    }

    /// <summary>
    /// In the initializer, the left StateName binds to the property and the right one to the
    /// parameter of the same name.
    /// </summary>
    static public StateEntity Create(Guid id, string? StateName, Guid countryId, string? countryName)
    {
        return new StateEntity(id)
        {
            StateName = StateName,
            Country = StateCountryValueObject.Create(countryId, countryName)
        };
    }
}
