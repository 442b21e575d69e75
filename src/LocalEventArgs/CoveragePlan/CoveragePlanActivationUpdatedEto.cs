/*
 * Event data with a coverage plan's new active flag within a tenant.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

public class CoveragePlanActivationUpdatedEto
{
    public Guid TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
    public bool Active { get; set; }
}
