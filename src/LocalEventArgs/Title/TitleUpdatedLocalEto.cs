/*
 * Event payload with a tenant, a title's id and name, and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Title;

public class TitleUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid TitleId { get; set; }
    public string TitleName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
