/*
 * A value object pairing a state id with its name, both settable only inside this assembly and set
 * through Create. Equality compares both atomic values, so the same id with a different name
 * counts as a different value.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Region;

public sealed class RegionStateValueObject : ValueObject
{

    public Guid StateId { get; internal set; }

    public string StateName { get; internal set; }

    private RegionStateValueObject() { }

    public static RegionStateValueObject Create(Guid stateId, string stateName)
    {
        return new RegionStateValueObject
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
