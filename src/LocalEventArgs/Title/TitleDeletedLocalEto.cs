/*
 * Event payload naming a tenant, a title id and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Title;

public class TitleDeletedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid TitleId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
