/*
 * Holds a branch's default coverage plan as an id and a name, created only through the static
 * factory. Both fields are yielded as components, so two instances with the same id but different
 * names differ in value.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Branch;

public class BrancheDefaultCoveragePlanValueObject : ValueObject
{
    public Guid CoveragePlanId { get; internal set; }
    public string CovreagePlanName { get; internal set; }

    private BrancheDefaultCoveragePlanValueObject()
    {

    }
    public static BrancheDefaultCoveragePlanValueObject Create(Guid coveragePlanId, string coveragePlanName)
    {
        return new BrancheDefaultCoveragePlanValueObject()
        {
            CoveragePlanId = coveragePlanId,
            CovreagePlanName = coveragePlanName,
        };
    }
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return CoveragePlanId;
        yield return CovreagePlanName;
    }

}
