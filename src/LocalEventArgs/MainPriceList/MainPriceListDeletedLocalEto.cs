/*
 * Event payload naming a tenant, a main price list id and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceList;

public class MainPriceListDeletedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
