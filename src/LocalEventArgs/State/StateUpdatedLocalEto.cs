/*
 * Event payload with a state's id and name, its country's id and name, the tenant and the acting
 * user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.State;

public class StateUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid StateId { get; set; }
    public string StateName { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
