using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.City;

/// <summary>
/// State id and name copied into a city. Equality uses both.
/// </summary>
public sealed class CityStateValueObject : ValueObject
{
    public Guid StateId { get; internal set; }
    public string StateName { get; internal set; }
    private CityStateValueObject()
    {
    }

    public static CityStateValueObject Create(Guid stateId, string stateName)
    {
        return new CityStateValueObject()
        {
            StateId = stateId,
            StateName = stateName,
        };
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return StateId;
        yield return StateName;
    }
}
