/*
 * Holds the country id and name that a state belongs to as a value object. Create is the only way
 * to build one.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.State;

public sealed class StateCountryValueObject : ValueObject
{
    public Guid CountryId { get; internal set; }
    public string? CountryName { get; internal set; }

    private StateCountryValueObject()
    {
    }

    public static StateCountryValueObject Create(Guid countryId, string? countryName)
    {
        return new StateCountryValueObject
        {
            CountryId = countryId,
            CountryName = countryName,
        };
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        // Equality covers both fields, so the same id with a different name counts as a different
        // value.
        yield return CountryId;
        yield return CountryName;
    }
}
