namespace gardenor.lims.adminpanel.Args.CoveragePlan;

/// <summary>
/// A null or blank field does not filter.
/// </summary>
public class CoveragePlanCreateFilteredQueryArgs
{
    public string Name { get; set; }
    public bool? Active { get; set; }
}
