/*
 * Event payload describing one region with its full location chain, region, city, state and
 * country, each as an id and name pair (the city, for example), plus the tenant and the acting
 * user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Region;

public class RegionUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public Guid CityId { get; set; }
    public string CityName { get; set; }
    public Guid StateId { get; set; }
    public string StateName { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
