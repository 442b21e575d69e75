namespace gardenor.lims.adminpanel.Args.PatientArgs;

/// <summary>
/// The new names of a region, for the addresses that patients hold.
/// </summary>
public class UpdatePatientAdressArgs
{
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
