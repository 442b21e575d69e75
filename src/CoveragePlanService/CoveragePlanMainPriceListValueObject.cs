/*
 * Holds a main price list reference for a coverage plan, together with discount and coverage
 * percentages. Create copies the identity fields from the args, then passes both percentages
 * through setters that round them to five decimal places.
 */
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using gardenor.lims.adminpanel.Shared;

namespace gardenor.lims.adminpanel.CoveragePlanService;

public class CoveragePlanMainPriceListValueObject : SharedMainPriceListValueObject
{
    public decimal DiscountPercentage { get; private set; }
    public decimal CoveragePercentage { get; private set; }

    /// <summary>
    /// Being private, outside code builds instances through Create, which applies the rounding
    /// setters.
    /// </summary>
    private CoveragePlanMainPriceListValueObject() { }

    public static CoveragePlanMainPriceListValueObject Create(
        CoveragePlanMainPriceListValueObjectArgs args)
    {
        var valueObject = new CoveragePlanMainPriceListValueObject
        {
            Id = args.Id,
            Code = args.Code,
            Name = args.Name
        };
        valueObject.SetCoveragePercentage(args.CoveragePercentage);
        valueObject.SetDiscountPercentage(args.DiscountPercentage);

        return valueObject;
    }

    public void SetDiscountPercentage(decimal value)
    {
        // For example, 12.3456789 becomes 12.34568.
        DiscountPercentage = Math.Round(value, 5);
    }

    public void SetCoveragePercentage(decimal value)
    {
        CoveragePercentage = Math.Round(value, 5);
    }

    /// <summary>
    /// Equality compares only Id, Code and Name, so two objects that differ only in their
    /// percentages count as equal.
    /// </summary>
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
    }
}
