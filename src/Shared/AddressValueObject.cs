/*
 * Abstract base for an address made of a region id plus region, city, state and country names.
 * Subclasses define equality.
 */
using System;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Shared;

public abstract class AddressValueObject : ValueObject
{
    public Guid RegionId { get; protected set; }
    public string RegionName { get; protected set; } = null!;
    public string CityName { get; protected set; } = null!;
    public string StateName { get; protected set; } = null!;
    public string CountryName { get; protected set; } = null!;
}
