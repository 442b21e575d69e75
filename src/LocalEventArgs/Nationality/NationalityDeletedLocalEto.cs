/*
 * Event payload naming a tenant, a nationality id and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Nationality;

public class NationalityDeletedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid NationalityId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
