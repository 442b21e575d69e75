/*
 * Holds a branch's default insurance provider as an id and a name, built only through the static
 * factory. When BranchEntity creates one, it passes an empty string in place of a null name. Both
 * the id and the name make up the value.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Branch;

public class BrancheDefaultInsuranceProviderValueObject : ValueObject
{
    public Guid InsuranceProviderId { get; internal set; }
    public string InsuranceProviderName { get; internal set; }

    private BrancheDefaultInsuranceProviderValueObject()
    {

    }
    public static BrancheDefaultInsuranceProviderValueObject Create(Guid insuranceProviderId, string insuranceProviderName)
    {
        return new BrancheDefaultInsuranceProviderValueObject()
        {
            InsuranceProviderId = insuranceProviderId,
            InsuranceProviderName = insuranceProviderName,
        };
    }
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return InsuranceProviderId;
        yield return InsuranceProviderName;
    }

}
