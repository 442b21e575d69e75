/*
 * Pairs a country id with its name; outside its assembly it can only be built through Create, and
 * two instances are equal only when both id and name match.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Region;
public sealed class RegionCountryValueObject : ValueObject
{

  public Guid CountryId { get; internal set; }

  public string CountryName { get; internal set; }

  private RegionCountryValueObject() { }

  public static RegionCountryValueObject Create(Guid countryId, string countryName)
  {
    return new RegionCountryValueObject
    {
      CountryId = countryId,
      CountryName = countryName,
    };
  }

  protected override IEnumerable<object> GetAtomicValues()
  {
    yield return CountryId;
    yield return CountryName;
  }
}
