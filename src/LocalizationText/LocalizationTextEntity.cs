/*
 * Stores one localized string: its culture name, lookup key and value, under a Guid id.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.LocalizationText;

public class LocalizationTextEntity : Entity<Guid>
{
    public string CultureName { get; set; } = null!;
    public string Key { get; set; } = null!;
    public string Value { get; set; } = null!;
}
