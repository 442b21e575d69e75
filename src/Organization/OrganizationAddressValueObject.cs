/*
 * Holds an organization's region id plus region, city, state and country names, built only through
 * Create because the constructor is private. GetAtomicValues yields these five values in a fixed
 * order as the object's comparable components.
 */
using gardenor.lims.adminpanel.Shared;
using System;
using System.Collections.Generic;

namespace gardenor.lims.adminpanel.Organization
{
    public sealed class OrganizationAddressValueObject : AddressValueObject
    {
        private OrganizationAddressValueObject() { }
        public static OrganizationAddressValueObject Create(Guid regionId, string? regionName,
            string? cityName, string? stateName,
            string? countryName)
        {
            return new OrganizationAddressValueObject
            {
                RegionId = regionId,
                RegionName = regionName,
                CityName = cityName,
                StateName = stateName,
                CountryName = countryName
            };
        }
        protected override IEnumerable<object> GetAtomicValues()
        {
            yield return RegionId;
            yield return RegionName;
            yield return CityName;
            yield return StateName;
            yield return CountryName;
        }
    }
}
