/*
 * Stores one price list's id, code and name, plus its discount and coverage percentages, as a
 * single value, with both percentages kept at five decimal places. The factory copies every
 * argument, then passes the percentages through the public setters. Those setters are also how the
 * percentages change afterwards.
 */
using gardenor.lims.adminpanel.Args.CoveragePlan;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.CoveragePlan;

public class CoveragePlanPriceListValueObject : ValueObject
{
    public Guid PriceListId { get; internal set; }
    public string PriceListCode { get; internal set; }
    public string PriceListName { get; internal set; }
    public decimal DiscountPercentage { get; private set; }
    public decimal CoveragePercentage { get; private set; }

    private CoveragePlanPriceListValueObject()
    {

    }

    public static CoveragePlanPriceListValueObject Create(CreateCoveragePlanPriceListValueObjectArgs args)
    {
        var result = new CoveragePlanPriceListValueObject()
        {
            PriceListId = args.PriceListId,
            PriceListCode = args.PriceListCode,
            PriceListName = args.PriceListName,
            DiscountPercentage = args.DiscountPercentage,
            CoveragePercentage = args.CoveragePercentage,
        };
        // These calls overwrite the raw values from the initializer with rounded ones. Without
        // them the percentages would keep their full precision.
        result.SetCoveragePercentage(args.CoveragePercentage);
        result.SetDiscountPercentage(args.DiscountPercentage);
        return result;
    }
    public void SetDiscountPercentage(decimal value)
    {
        // Math.Round on a decimal uses banker's rounding: 12.3456789 becomes 12.34568, 0.000015
        // becomes 0.00002, but 0.000005 becomes 0.00000. Any decimal is accepted, and only its
        // precision changes.
        DiscountPercentage = Math.Round(value, 5);
    }
    public void SetCoveragePercentage(decimal value)
    {
        CoveragePercentage = Math.Round(value, 5);
    }
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return PriceListId;
        yield return PriceListCode;
        yield return PriceListName;
        yield return DiscountPercentage;
        yield return CoveragePercentage;
    }
}
