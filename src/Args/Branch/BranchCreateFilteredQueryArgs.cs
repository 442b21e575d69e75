namespace gardenor.lims.adminpanel.Args.Branch;

/// <summary>
/// A null or blank field does not filter.
/// </summary>
public class BranchCreateFilteredQueryArgs
{
    public string Name { get; set; }
    public bool? ActiveStatus { get; set; }
}
