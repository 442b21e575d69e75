/*
 * Data for one coverage plan log entry: the plan, the action, the service it concerns, the changed
 * field with old and new values, the creator, the time and a description.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.CoveragePlan;

public class CreateCoveragePlanLogArgs
{
    public Guid CoveragePlanId { get; set; }
    public string CoveragePlanCode { get; set; }
    public string CoveragePlanName { get; set; }
    public CoveragePlanLogActionEnum Action { get; set; }
    /// <summary>
    /// Nullable, as an entry need not concern a service.
    /// </summary>
    public Guid? ServiceId { get; set; }
    public string ServiceHISCode { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public string ChangedValue { get; set; }
    public string OldValue { get; set; }
    public string UpdatedValue { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public string ActionDescription { get; set; }
    public LogTypeEnum LogType { get; set; }
}
