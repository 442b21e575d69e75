/*
 * Value object for a patient's address: a region id plus the region, city, state and country names
 * held in the shared address base. The private constructor leaves Create as the only factory, and
 * all five fields take part in equality.
 */
using System;
using System.Collections.Generic;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.Patient
{
    public sealed class PatientAddressValueObject : AddressValueObject
    {
        private PatientAddressValueObject()
        {

        }

        public static PatientAddressValueObject Create(Guid regionId, string regionName, string cityName, string stateName, string countryName)
        {
            return (new PatientAddressValueObject()
            {
                RegionId= regionId,
                RegionName = regionName,
                CityName = cityName,
                StateName = stateName,
                CountryName = countryName
            });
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
