/*
 * Event data naming only a new coverage plan's id and tenant.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

public class CoveragePlanCreatedEto
{
    public Guid TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
}
