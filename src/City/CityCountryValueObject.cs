/*
 * Copies a country's id and name into a city as one value. Both fields are components, so a copy
 * carrying a renamed country no longer equals the old one.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.City;

public sealed class CityCountryValueObject : ValueObject
{
    public Guid CountryId { get; internal set; }
    public string CountryName { get; internal set; }
    private CityCountryValueObject()
    {
    }

    public static CityCountryValueObject Create(Guid countryId, string countryName)
    {
        return new CityCountryValueObject()
        {
            CountryId = countryId,
            CountryName = countryName
        };
    }


    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return CountryId;
        yield return CountryName;
    }
}
