/*
 * Event payload pairing a main price list id with one service's full description: its id, codes,
 * name and price, its service type, the taxable, discountable, pre-authorization, refundable,
 * printable, profile and active flags, plus the tenant and a copy of the acting user.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;

public class MainPriceListServiceAddedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public Guid ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceHISCode { get; set; }
    public string ServiceName { get; set; }
    public decimal ServicePrice { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public bool IsPrintable { get; set; }
    public bool IsProfile { get; set; }
    public bool IsActive { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
