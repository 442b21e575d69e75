/*
 * Abstract base that mirrors a service's identity, type and flags so they can be held as a value
 * inside other objects. Subclasses define equality. Unlike on ServiceEntity, HISCode here is
 * declared non-nullable.
 */
using gardenor.lims.adminpanel.Enums;
using System;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Shared;

public abstract class SharedServiceValueObject : ValueObject
{
    public Guid Id { get; internal set; }
    public string HISCode { get; internal set; } = null!;
    public string Code { get; internal set; } = null!;
    public string Name { get; internal set; } = null!;
    public ServiceTypeEnum ServiceType { get; internal set; }
    public bool Taxable { get; internal set; }
    public bool Discountable { get; internal set; }
    public bool PreAuthorization { get; internal set; }
    public bool Refundable { get; internal set; }
    public bool IsPrintable { get; internal set; }
    public bool IsProfile { get; internal set; }
    public bool IsActive { get; internal set; }
}
