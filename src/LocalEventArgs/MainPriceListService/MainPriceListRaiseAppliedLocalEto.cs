/*
 * Event payload with a tenant, a main price list id, a raise percentage and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;

public class MainPriceListRaiseAppliedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public decimal RaisePercentage { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
