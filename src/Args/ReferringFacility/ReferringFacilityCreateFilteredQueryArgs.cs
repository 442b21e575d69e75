namespace gardenor.lims.adminpanel.Args.ReferringFacility;

/// <summary>
/// A null or blank field does not filter.
/// </summary>
public class ReferringFacilityCreateFilteredQueryArgs
{
    public string Name { get; set; }
    public string Address { get; set; }
    public bool? IsActive { get; set; }
}
