/*
 * Models a tenant-scoped, fully audited country that holds only a name. The only constructor takes
 * the id, so callers supply it through the static factory.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Country;

public class CountryEntity : FullAuditedEntity<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string CountryName { get; internal set; }
    public int EntityVersion { get; internal set; }

    private CountryEntity(Guid id) : base(id)
    {
    }
    public static CountryEntity Create(Guid id, string countryName)
    {
        return new CountryEntity(id)
        {
            CountryName = countryName,
        };
    }
}
