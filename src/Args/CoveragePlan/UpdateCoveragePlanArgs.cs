using gardenor.lims.adminpanel.Args.InsuranceProvider;

namespace gardenor.lims.adminpanel.Args.CoveragePlan;

/// <summary>
/// A null field keeps the current value, except the three price lists and the linked requirements
/// form, which are always replaced. The names are those of the entity, as the update logs compare
/// them by name.
/// </summary>
public class UpdateCoveragePlanArgs
{
    public string Code { get; set; }
    public string Name { get; set; }
    public bool? Active { get; set; }
    public bool? IsDefault { get; set; }
    public bool? LockSynchronization { get; set; }
    public bool? NotificationSkipped { get; set; }
    public int? MaximumRequestLimitPerPatient { get; set; }
    public int? MaximumCoverageLimitPerRequest { get; set; }
    public int? MaximumCoverageLimitPatientPerMonth { get; set; }
    public int? MaximumCoverageLimitPatientPerYear { get; set; }
    public int? MaximumServicesNumber { get; set; }
    public CreateCoveragePlanPriceListValueObjectArgs ParentCoveragePlan { get; set; }
    public CreateCoveragePlanPriceListValueObjectArgs ComplementaryCoveragePlan { get; set; }
    public CreateCoveragePlanPriceListValueObjectArgs LastComplementaryCoveragePlan { get; set; }
    public CreateUpdateCoveragePlanEntityValueObjectArgs Currency { get; set; }
    public CreateUpdateCoveragePlanEntityValueObjectArgs Provider { get; set; }
    public bool LinkedRequirementsFormOverriden { get; set; }
    public LinkedRequirementsFormArgs LinkedRequirementsForm { get; set; }
}
