/*
 * Copy of a coverage plan service's main price list: id, code, name, and discount and coverage
 * percentages.
 */
namespace gardenor.lims.adminpanel.Args.CoveragePlanService;

public class CoveragePlanMainPriceListValueObjectArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public decimal DiscountPercentage { get; set; }
    public decimal CoveragePercentage { get; set; }
}
