namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

/// <summary>
/// The requirements form linked to an insurance provider or a coverage plan.
/// </summary>
public class LinkedRequirementsFormArgs
{
    public Guid LinkedRequirementsFormId { get; set; }
    public string LinkedRequirementsFormName { get; set; }
}
