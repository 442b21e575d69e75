using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

/// <summary>
/// One log entry of a coverage plan about its services; the service and value fields stay null where an action has none.
/// </summary>
public class CoveragePlanServiceActionDoneEto
{
    public Guid TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
    public CoveragePlanLogActionEnum Action { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public Guid? ServiceId { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public string ServiceHISCode { get; set; }
    public string ChangedValue { get; set; }
    public string OldValue { get; set; }
    public string UpdatedValue { get; set; }
    public string ActionDescription { get; set; }
    public LogTypeEnum LogType { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
