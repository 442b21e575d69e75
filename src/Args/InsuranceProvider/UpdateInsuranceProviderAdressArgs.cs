namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

/// <summary>
/// The new names of a region, for the addresses that insurance providers hold.
/// </summary>
public class UpdateInsuranceProviderAdressArgs
{
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
