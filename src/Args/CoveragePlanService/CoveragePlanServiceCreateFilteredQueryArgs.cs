/*
 * Filter selecting the services of one coverage plan by id.
 */
namespace gardenor.lims.adminpanel.Args.CoveragePlanService;

public class CoveragePlanServiceCreateFilteredQueryArgs
{
    public Guid CoveragePlanId { get; set; }
}
