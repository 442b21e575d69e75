/*
 * Pairs a city id with its name, built through Create, and compares by value: two instances are
 * equal only when both the id and the name match.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Region;
public sealed class RegionCityValueObject : ValueObject
{
  public Guid CityId { get; internal set; }
  public string CityName { get; internal set; }
  private RegionCityValueObject() { }
  public static RegionCityValueObject Create(Guid cityId, string cityName)
  {
    return new RegionCityValueObject
    {
      CityId = cityId,
      CityName = cityName,
    };
  }
  protected override IEnumerable<object> GetAtomicValues()
  {
    yield return CityId;
    yield return CityName;
  }
}
