/*
 * Abstract base for an extra typed value: its type id and name, the value text, a validation regex
 * and an obligatoriness level. Subclasses set these and define equality.
 */
using gardenor.lims.adminpanel.Enums;
using System;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Shared;

public abstract class AdditionalInfoValueObject : ValueObject
{
    public Guid AdditionalInfoTypeId { get; protected set; }
    public string AdditionalInfoTypeName { get; protected set; } = null!;
    public string AdditionalInfoValue { get; protected set; } = null!;
    public string ValidationRegex { get; protected set; } = null!;
    public ObligatorinessEnum Obligatoriness { get; protected set; }
}
