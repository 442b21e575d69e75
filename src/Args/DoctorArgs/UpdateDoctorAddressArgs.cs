namespace gardenor.lims.adminpanel.Args.DoctorArgs;

/// <summary>
/// The new names of a region, for the addresses that doctors hold.
/// </summary>
public class UpdateDoctorAddressArgs
{
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
