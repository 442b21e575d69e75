/*
 * Event payload carrying a tenant id and the id of one coverage plan.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

public class CoveragePlanUpdatedEto
{
    public Guid TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
}
