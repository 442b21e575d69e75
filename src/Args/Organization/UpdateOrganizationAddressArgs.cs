namespace gardenor.lims.adminpanel.Args.Organization;

/// <summary>
/// The new names of a region, for the addresses that organizations hold.
/// </summary>
public class UpdateOrganizationAddressArgs
{
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
