/*
 * Adds the new row's id and copies of its coverage plan, main price list and service to the price
 * fields and flags inherited from UpdateCoveragePlanServiceArgs.
 */
namespace gardenor.lims.adminpanel.Args.CoveragePlanService;

public class CreateCoveragePlanServiceArgs : UpdateCoveragePlanServiceArgs
{
    public Guid Id { get; set; }
    public CreateUpdateCoveragePlanValueObjectArgs CoveragePlan { get; set; }
    public CoveragePlanMainPriceListValueObjectArgs MainPriceList { get; set; }
    public CreateUpdateCoveragePlanServiceValueObjectArgs Service { get; set; }
}
