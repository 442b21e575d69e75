/*
 * Event payload with a tenant, a main price list id, one service id, that service's price and the
 * acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;

public class MainPriceListServicePriceChangedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public Guid ServiceId { get; set; }
    public decimal ServicePrice { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
