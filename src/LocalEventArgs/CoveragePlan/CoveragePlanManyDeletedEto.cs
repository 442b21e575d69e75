/*
 * Event data listing the ids of several deleted coverage plans together.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

public class CoveragePlanManyDeletedEto
{
    public Guid TenantId { get; set; }
    public List<Guid> CoveragePlanIds { get; set; }
}
