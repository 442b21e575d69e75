/*
 * Value object for a doctor's address, made of a region id plus region, city, state and country
 * names. Instances are built only through Create, which copies the arguments without checks.
 */
using System;
using System.Collections.Generic;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.Doctor
{
    public sealed class DoctorAddressValueObject : AddressValueObject
    {
        private DoctorAddressValueObject()
        {

        }

        public static DoctorAddressValueObject Create(Guid regionId, string regionName, string cityName, string stateName, string countryName)
        {
            return (new DoctorAddressValueObject()
            {
                RegionId= regionId,
                RegionName = regionName,
                CityName = cityName,
                StateName = stateName,
                CountryName = countryName
            });
        }

        /// <summary>
        /// Yields all five stored fields in declaration order, so each of them is part of what
        /// defines the value.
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
}
