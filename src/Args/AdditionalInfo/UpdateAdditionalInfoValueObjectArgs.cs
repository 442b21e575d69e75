using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.AdditionalInfo;

/// <summary>
/// The type's new data for the copies of one type that a branch, doctor, lab user, patient or
/// insurance provider holds.
/// </summary>
public class UpdateAdditionalInfoValueObjectArgs
{
    public Guid AdditionalInfoTypeId { get; set; }
    public string AdditionalInfoTypeName { get; set; }
    public string ValidationRegex { get; set; }
    public ObligatorinessEnum Obligatoriness { get; set; }
}
