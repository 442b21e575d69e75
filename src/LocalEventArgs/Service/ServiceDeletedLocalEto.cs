/*
 * Event payload with a tenant, a service's id and name, and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Service;

public class ServiceDeletedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid ServiceId { get; set; }
    public string ServiceName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
