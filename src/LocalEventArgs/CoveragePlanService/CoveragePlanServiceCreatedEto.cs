/*
 * Event payload carrying a tenant id and the id of one coverage plan service.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlanService;

public class CoveragePlanServiceCreatedEto
{
    public Guid TenantId { get; set; }
    public Guid CoveragePlanServiceId { get; set; }
}
