/*
 * Defines a tenant-scoped, fully audited region record that embeds its city, state and country as
 * value objects, each held as an id plus a name.
 */
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Region;
public class RegionEntity : FullAuditedEntity<Guid>, IMultiTenant, IHasEntityVersion
{
  public Guid? TenantId { get; internal set; }

  public string RegionName { get; internal set; }

  public RegionCityValueObject City { get; internal set; }

  public RegionCountryValueObject Country { get; internal set; }

  public RegionStateValueObject State { get; internal set; }

  public int EntityVersion { get; internal set; }

  private RegionEntity() { }

  private RegionEntity(Guid id) : base(id) { }

  public static RegionEntity Create(
    Guid id,
    string regionName,
    Guid cityId,
    string cityName,
    Guid stateId,
    string stateName,
    Guid countryId,
    string countryName)
  {
    // Builds the three value objects from the id and name pairs; TenantId is left null and
    // EntityVersion zero, and Id gets the same value through both the base constructor and the
    // initializer.
    return new RegionEntity(id)
    {
      Id = id,
      RegionName = regionName,
      City = RegionCityValueObject.Create(cityId, cityName),
      State = RegionStateValueObject.Create(stateId, stateName),
      Country = RegionCountryValueObject.Create(countryId, countryName),
    };
  }
}
