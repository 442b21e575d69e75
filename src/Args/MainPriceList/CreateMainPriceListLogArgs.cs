/*
 * Data for one main price list log entry: the list, the action, the service it concerns with its
 * old and new price, discount and raise percentages, the creator, the time, a description and the
 * log type.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.MainPriceList;

public class CreateMainPriceListLogArgs
{
    public Guid MainPriceListId { get; set; }
    public string MainPriceListCode { get; set; }
    public string MainPriceListName { get; set; }
    public MainPriceListLogActionEnum Action { get; set; }
    public Guid? ServiceId { get; set; }
    public string ServiceHISCode { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public decimal? ServiceOldPrice { get; set; }
    public decimal? ServiceUpdatedPrice { get; set; }
    public decimal? DiscountPersentage { get; set; }
    public decimal? RaisePercentage { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public string ActionDescription { get; set; }
    public LogTypeEnum LogType { get; set; }
}
