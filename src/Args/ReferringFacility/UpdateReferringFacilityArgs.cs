namespace gardenor.lims.adminpanel.Args.ReferringFacility;

/// <summary>
/// A null field keeps the current value.
/// </summary>
public class UpdateReferringFacilityArgs
{
    public string Name { get; set; }
    public string Address { get; set; }
    public bool? IsActive { get; set; }
}
