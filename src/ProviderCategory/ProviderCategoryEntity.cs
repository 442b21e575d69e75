/*
 * A tenant-scoped, fully audited aggregate that holds one category name. It can only be created
 * through Create, because the id constructor is private, and only this assembly can change the
 * name.
 */
using System;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;


namespace gardenor.lims.adminpanel.ProviderCategory;

public class ProviderCategoryEntity : FullAuditedAggregateRoot<Guid>, IHasExtraProperties, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string? Name { get; internal set; }
    private ProviderCategoryEntity(Guid id) : base(id) { }

    public static ProviderCategoryEntity Create(Guid id, string name)
    {
        return new ProviderCategoryEntity(id)
        {
            Name = name,
        };
    }
}
