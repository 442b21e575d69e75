/*
 * Describes a tenant-scoped kind of additional info: a name, a validation regex and one
 * obligatoriness setting for each kind of owning record (user, patient, doctor, phlebotomist,
 * branch, registration, insurance provider). The manager reads these settings to decide which
 * types apply to a record kind, treating None as not applicable, and edits them in place through
 * the internal setters. Create copies every listed field from args but leaves TenantId and
 * EntityVersion unset.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfoType;
using gardenor.lims.adminpanel.Enums;
using Volo.Abp.Auditing;

namespace gardenor.lims.adminpanel.AdditionalInfoType;

public class AdditionalInfoTypeEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string Name { get; internal set; }
    public string ValidationRegex { get; internal set; }
    /// <summary>
    /// The manager maps entity-type code "U" to this field, and "P", "D", "H", "B", "R" and "I" to
    /// the six fields below in that order.
    /// </summary>
    public ObligatorinessEnum UserObligatoriness { get; internal set; }
    public ObligatorinessEnum PatientObligatoriness { get; internal set; }
    public ObligatorinessEnum DoctorObligatoriness { get; internal set; }
    public ObligatorinessEnum PhlebotomistObligatoriness { get; internal set; }
    public ObligatorinessEnum BranchObligatoriness { get; internal set; }
    public ObligatorinessEnum RegistrationObligatoriness { get; internal set; }
    public ObligatorinessEnum InsuranceProviderObligatoriness { get; internal set; }
    public int EntityVersion { get; internal set; }
    
    private AdditionalInfoTypeEntity()
    {
    }
    private AdditionalInfoTypeEntity(CreateAdditionalInfoTypeArgs args) : base(args.Id)
    {
        Name = args.Name;
        ValidationRegex = args.ValidationRegex;
        UserObligatoriness = args.UserObligatoriness;
        PatientObligatoriness = args.PatientObligatoriness;
        DoctorObligatoriness = args.DoctorObligatoriness;
        PhlebotomistObligatoriness = args.PhlebotomistObligatoriness;
        BranchObligatoriness = args.BranchObligatoriness;
        RegistrationObligatoriness = args.RegistrationObligatoriness;
        InsuranceProviderObligatoriness = args.InsuranceProviderObligatoriness;
    }
    public static AdditionalInfoTypeEntity Create(CreateAdditionalInfoTypeArgs args)
    {
        return new AdditionalInfoTypeEntity(args);
    }
}
