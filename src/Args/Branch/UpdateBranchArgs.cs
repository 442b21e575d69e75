using gardenor.lims.adminpanel.Args.PricePlan;

namespace gardenor.lims.adminpanel.Args.Branch;

/// <summary>
/// A null field keeps the current value, except the price plan, which is always replaced.
/// </summary>
public class UpdateBranchArgs : PricePlanArgs
{
    public string Name { get; set; }
    public string Address { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public bool? ActiveStatus { get; set; }
    public bool? LinkToAllPricePlans { get; set; }
    public Guid? RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
