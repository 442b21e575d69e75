/*
 * Data for a new additional-info type: its id, name and validation pattern.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.AdditionalInfoType;

public class CreateAdditionalInfoTypeArgs
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string ValidationRegex { get; set; }
    /// <summary>
    /// One obligatoriness per kind of record, so one type can be required for one kind and left
    /// optional for another.
    /// </summary>
    public ObligatorinessEnum UserObligatoriness { get; set; }
    public ObligatorinessEnum PatientObligatoriness { get; set; }
    public ObligatorinessEnum DoctorObligatoriness { get; set; }
    public ObligatorinessEnum PhlebotomistObligatoriness { get; set; }
    public ObligatorinessEnum BranchObligatoriness { get; set; }
    public ObligatorinessEnum RegistrationObligatoriness { get; set; }
    public ObligatorinessEnum InsuranceProviderObligatoriness { get; set; }
}
