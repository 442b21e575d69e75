/*
 * Links a doctor to a glab user by id and name, as an immutable value object built only through
 * Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Doctor;

public sealed class DoctorGlabUserValueObject : ValueObject
{
    public Guid DoctorId { get; internal set; }
    public Guid GlabUserId { get; internal set; }
    public string GlabUserName { get; internal set; } = null!;

    private DoctorGlabUserValueObject()
    {
    }

    public static DoctorGlabUserValueObject Create(Guid doctorId, Guid glabUserId, string glabUserName)
    {
        return new DoctorGlabUserValueObject()
        {
            DoctorId = doctorId,
            GlabUserId = glabUserId,
            GlabUserName = glabUserName
        };
    }

    /// <summary>
    /// Equality compares all three values, so two links differ even if only the stored user name
    /// differs.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return DoctorId;
        yield return GlabUserId;
        yield return GlabUserName;
    }
}
