/*
 * Holds one additional-info entry tied to a user by GlabUserId; Create is the only way to build
 * one because the constructor is private. Equality comes from GetAtomicValues, so two entries
 * match when user, type id, type name, value and obligatoriness all match.
 */
using Volo.Abp.Domain.Values;

using gardenor.lims.adminpanel.Shared;
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.GlabUser;

public sealed class GlabUserAdditionalInfoValueObject : AdditionalInfoValueObject
{
    public Guid GlabUserId { get; internal set; }
    private GlabUserAdditionalInfoValueObject() { }
    public static GlabUserAdditionalInfoValueObject Create(
        Guid glabUserId,
        Guid additionalInfoTypeId,
        string additionalInfoTypeName,
        string additionalInfoValue,
        string validationRegex,
        ObligatorinessEnum obligatoriness
    )
    {
        return new GlabUserAdditionalInfoValueObject
        {
            GlabUserId = glabUserId,
            AdditionalInfoTypeId = additionalInfoTypeId,
            AdditionalInfoTypeName = additionalInfoTypeName,
            AdditionalInfoValue = additionalInfoValue,
            ValidationRegex = validationRegex,
            Obligatoriness = obligatoriness
        };
    }
    /// <summary>
    /// ValidationRegex is not yielded, so entries that differ only in their regex compare equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return GlabUserId;
        yield return AdditionalInfoTypeId;
        yield return AdditionalInfoTypeName;
        yield return AdditionalInfoValue;
        yield return Obligatoriness;
    }
}
