namespace gardenor.lims.adminpanel.Args.Branch;

/// <summary>
/// The new names of a region, for the copies that branches hold.
/// </summary>
public class UpdateBranchRegionArgs
{
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
