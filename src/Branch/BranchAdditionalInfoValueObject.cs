/*
 * Groups one additional-info entry of a branch into a single value: the branch's id and code, the
 * info type, its value, a validation pattern and how obligatory the entry is. Instances come only
 * from the static factory, and the setters are internal. The yielded component list decides which
 * of these fields make up the value.
 */
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Shared;
using System;
using System.Collections.Generic;

namespace gardenor.lims.adminpanel.Branch;

public sealed class BranchAdditionalInfoValueObject : AdditionalInfoValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; }
    private BranchAdditionalInfoValueObject()
    {
    }

    public static BranchAdditionalInfoValueObject Create(Guid branchId, string branchCode, Guid additionalInfoTypeId, string additionalInfoTypeName, string additionalInfoValue, string validationRegex, ObligatorinessEnum obligatoriness)
    {
        return new BranchAdditionalInfoValueObject()
        {
            BranchId = branchId,
            BranchCode = branchCode,
            AdditionalInfoTypeId = additionalInfoTypeId,
            AdditionalInfoTypeName = additionalInfoTypeName,
            AdditionalInfoValue = additionalInfoValue,
            ValidationRegex = validationRegex,
            Obligatoriness = obligatoriness,
        };
    }

    /// <summary>
    /// ValidationRegex is set by the factory but is not yielded here, so it is not one of the
    /// value's components.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return AdditionalInfoTypeId;
        yield return AdditionalInfoTypeName;
        yield return AdditionalInfoValue;
        yield return Obligatoriness;
    }
}
