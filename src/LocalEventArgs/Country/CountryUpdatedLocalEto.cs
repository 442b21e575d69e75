/*
 * Event data with a country's id and new name, the tenant and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Country;

public class CountryUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
