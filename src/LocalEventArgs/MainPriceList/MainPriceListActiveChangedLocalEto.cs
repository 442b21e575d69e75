/*
 * Event payload with a tenant, a main price list id, its active flag and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceList;

public class MainPriceListActiveChangedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public bool Active { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
