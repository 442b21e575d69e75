/*
 * Describes a branch's region by id, together with its region, city, state and country names, and
 * is built only through Create. Equality comes from ValueObject comparing the atomic values.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Branch;

public sealed class BranchRegionValueObject : ValueObject
{
    public Guid RegionId { get; internal set; }
    public string RegionName { get; internal set; }
    public string CityName { get; internal set; }
    public string StateName { get; internal set; }
    public string CountryName { get; internal set; }
    private BranchRegionValueObject()
    {
    }

    /// <summary>
    /// The parameter order puts state before city, unlike the property order, so callers must pass
    /// them in this order.
    /// </summary>
    public static BranchRegionValueObject Create(Guid regionId, string regionName, string stateName, string cityName, string countryName)
    {
        return new BranchRegionValueObject
        {
            RegionId = regionId,
            RegionName = regionName,
            CityName = cityName,
            StateName = stateName,
            CountryName = countryName
        };
    }
    /// <summary>
    /// Yielding all five fields makes equality depend on the names as well as RegionId, so the same
    /// region with a renamed city compares unequal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return RegionId;
        yield return RegionName;
        yield return CityName;
        yield return StateName;
        yield return CountryName;
    }
}
