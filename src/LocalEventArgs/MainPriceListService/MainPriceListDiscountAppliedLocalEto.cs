/*
 * Event payload with a tenant, a main price list id, a discount percentage and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;

public class MainPriceListDiscountAppliedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public decimal DiscountPercentage { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
