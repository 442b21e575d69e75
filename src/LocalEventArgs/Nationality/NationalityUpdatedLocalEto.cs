/*
 * Event payload with a tenant, a nationality's id and name, and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Nationality;

public class NationalityUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid NationalityId { get; set; }
    public string NationalityName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
