/*
 * Event payload carrying a tenant id and a list of coverage plan service ids.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.CoveragePlanService;

public class ManyCoveragePlanServiceCreatedEto
{
    public Guid TenantId { get; set; }
    public List<Guid> CoveragePlanServiceIds { get; set; }
}
