/*
 * Holds a tenant-scoped, fully audited nationality aggregate made of a name and an entity version,
 * created only through a factory that takes the id and the name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Nationality;

public class NationalityEntity : FullAuditedAggregateRoot<Guid>,
    IHasExtraProperties, IMultiTenant, IHasEntityVersion
{
    #region Properties
    public Guid? TenantId { get; internal set; } = default!;

    public string Name { get; internal set; } = default!;

    public int EntityVersion { get; internal set; } = default!;

    #endregion
    #region Constructors
    private NationalityEntity(Guid id) : base(id) { }

    #endregion

    /// <summary>
    /// The name is stored as given; the duplicate-name check happens in
    /// NationalityManager.CreateAsync before insertion.
    /// </summary>
    public static NationalityEntity Create(Guid id,string name)
    {
        return new NationalityEntity(id)
        {
            Name = name,
        };
    }
}
