/*
 * Stores an age both as a total day count and as years, months and days. All four values decide
 * equality, and nothing here keeps the two forms consistent.
 */
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Shared;

public class AgeValueObject : ValueObject
{
    public int TotalDays { get; internal set; }
    public int Year { get; internal set; }
    public int Month { get; internal set; }
    public int Day { get; internal set; }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return TotalDays;
        yield return Year;
        yield return Month;
        yield return Day;
    }
}
