/*
 * Copy of a price list as a coverage plan refers to it, with the plan's discount and coverage
 * percentages for that list.
 */
namespace gardenor.lims.adminpanel.Args.CoveragePlan;

public class CreateCoveragePlanPriceListValueObjectArgs
{
    public Guid PriceListId { get; set; }
    public string PriceListCode { get; set; }
    public string PriceListName { get; set; }
    public decimal DiscountPercentage { get; set; }
    public decimal CoveragePercentage { get; set; }
}
