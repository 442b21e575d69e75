using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;

/// <summary>
/// One audit-log entry of a price list; the service and price fields stay null where an action has none.
/// </summary>
public class MainPriceListServiceActionDoneEto
{
    public Guid TenantId { get; set; }
    public Guid MainPriceListId { get; set; }
    public MainPriceListLogActionEnum Action { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public Guid? ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public string ServiceHISCode { get; set; }
    public decimal? RaisePercentage { get; set; }
    public decimal? DiscountPersentage { get; set; }
    public decimal? ServiceOldPrice { get; set; }
    public decimal? ServiceUpdatedPrice { get; set; }
    public string ActionDescription { get; set; }
    public LogTypeEnum LogType { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
