/*
 * Models a tenant-scoped, fully audited city that keeps copies of its state and country as value
 * objects rather than references. The factory builds both value objects from the ids and names
 * passed in and does not look either of them up.
 */
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.City;

public class CityEntity : FullAuditedEntity<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string CityName { get; internal set; }
    public CityCountryValueObject Country { get; internal set; }
    public CityStateValueObject State { get; internal set; }
    public int EntityVersion { get; internal set; }
    private CityEntity()
    {

    }
    private CityEntity(Guid id) : base(id)
    {

    }
    /// <summary>
    /// The parameter CityName has the same name as the property. Inside the initializer the left
    /// side is the property and the right side is the argument.
    /// </summary>
    public static CityEntity Create(Guid id, string CityName, Guid stateId, string stateName, Guid countryId, string countryName)
    {

        return new CityEntity(id)
        {
            CityName = CityName,
            State = CityStateValueObject.Create(stateId, stateName),
            Country = CityCountryValueObject.Create(countryId, countryName),
        };
    }
}
