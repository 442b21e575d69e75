/*
 * Event payload with a tenant, a main price list's id, code and name, and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceList;

public class MainPriceListUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public string MainPriceListCode { get; set; }
    public string MainPriceListName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
