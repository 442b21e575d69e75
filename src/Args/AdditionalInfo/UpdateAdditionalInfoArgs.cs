using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.AdditionalInfo;

/// <summary>
/// The type's new data; each value takes the obligatoriness of its own kind of record.
/// </summary>
public class UpdateAdditionalInfoArgs
{
    public string AdditionalInfoTypeName { get; set; }
    public string ValidationRegex { get; set; }
    public ObligatorinessEnum UserObligatoriness { get; set; }
    public ObligatorinessEnum PatientObligatoriness { get; set; }
    public ObligatorinessEnum DoctorObligatoriness { get; set; }
    public ObligatorinessEnum PhlebotomistObligatoriness { get; set; }
    public ObligatorinessEnum BranchObligatoriness { get; set; }
    public ObligatorinessEnum RegistrationObligatoriness { get; set; }
    public ObligatorinessEnum InsuranceProviderObligatoriness { get; set; }
}
