namespace gardenor.lims.adminpanel.Args.CoveragePlan;

/// <summary>
/// The id, name and code of the currency or insurance provider of a coverage plan.
/// </summary>
public class CreateUpdateCoveragePlanEntityValueObjectArgs(Guid id, string name, string code)
{
    public Guid Id { get; set; } = id;
    public string Name { get; set; } = name;
    public string Code { get; set; } = code;
}
