/*
 * Holds the type details embedded in an additional-info entity: the type id, name, validation
 * regex and obligatoriness. Equality comes from all four values, and because the constructor is
 * private, Create is the only public way to build one.
 */
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.shared;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.AdditionalInfo;

public class AdditionalInfoTypeValueObject : ValueObject
{
    public Guid AdditionalInfoTypeId { get; internal set; }
    public string AdditionalInfoTypeName { get; internal set; }
    public string ValidationRegex { get; internal set; }
    public ObligatorinessEnum Obligatoriness { get; internal set; }

    private AdditionalInfoTypeValueObject()
    { }

    public static AdditionalInfoTypeValueObject Create(
        Guid additionalInfoTypeId,
        string additionalInfoTypeName,
        string validationRegex,
        ObligatorinessEnum obligatoriness)
    {
        return new AdditionalInfoTypeValueObject
        {
            AdditionalInfoTypeId = additionalInfoTypeId,
            AdditionalInfoTypeName = additionalInfoTypeName,
            ValidationRegex = validationRegex,
            Obligatoriness = obligatoriness
        };
    }

    /// <summary>
    /// Two instances are equal only when all four values match, so changing any property in place
    /// also changes how the object compares.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return AdditionalInfoTypeId;
        yield return AdditionalInfoTypeName;
        yield return ValidationRegex;
        yield return Obligatoriness;
    }
}
