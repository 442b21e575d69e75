/*
 * Event data with only the deleted coverage plan's id and tenant.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

public class CoveragePlanDeletedEto
{
    public Guid TenantId { get; set; }
    public Guid CoveragePlanId { get; set; }
}
