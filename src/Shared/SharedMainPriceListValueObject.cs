/*
 * Abstract base holding a price list's id, code, name and active flag. Subclasses define equality.
 */
using System;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Shared;

public abstract class SharedMainPriceListValueObject : ValueObject
{
    public Guid Id { get; internal set; }
    public string Code { get; internal set; } = null!;
    public string Name { get; internal set; } = null!;
    public bool ActiveStatus { get; internal set; }
}
