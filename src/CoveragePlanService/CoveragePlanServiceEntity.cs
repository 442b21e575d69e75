/*
 * Models one service's pricing under a coverage plan as a tenant-scoped, fully audited aggregate
 * root. It holds the plan, the service and an optional main price list as value objects, along
 * with prices, split percentages and flags. Create copies the args into a new entity, stamps
 * CreationTime in UTC, then passes each price and percentage through its setter. Each numeric
 * setter only rounds to five decimal places. None computes one amount from another, so callers
 * must keep prices and percentages consistent themselves.
 */
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.CoveragePlanService;

public class CoveragePlanServiceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties,
    IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public decimal InsuranceCoveragePercentage { get; private set; }
    public decimal PatientPercentage { get; private set; }
    public decimal ServicePrice { get; private set; }
    public decimal InsuranceCoveragePrice { get; private set; }
    public decimal PatientPrice { get; private set; }
    public CoveragePlanValueObject CoveragePlan { get; internal set; }
    public CoveragePlanServiceValueObject Service { get; internal set; }
    public CoveragePlanMainPriceListValueObject? MainPriceList { get; internal set; }
    public bool Taxable { get; internal set; }
    public bool Discountable { get; internal set; }
    public bool PreAuthorization { get; internal set; }
    public bool Refundable { get; internal set; }
    public bool PriceEditedManually { get; internal set; }
    /// <summary>
    /// Starts at 100, but Create always overwrites it with args.RefundablePercentage.
    /// </summary>
    public decimal RefundablePercentage { get; private set; } = 100;
    public int EntityVersion { get; internal set; }

    private CoveragePlanServiceEntity(Guid id) :
        base(id)
    {
    }

    public static CoveragePlanServiceEntity Create(CreateCoveragePlanServiceArgs args)
    {
        var mainEntity = new CoveragePlanServiceEntity(args.Id)
        {
            CoveragePlan = CoveragePlanValueObject.Create(args.CoveragePlan),
            MainPriceList = args.MainPriceList == null ? null : CoveragePlanMainPriceListValueObject.Create(args.MainPriceList),
            Service = CoveragePlanServiceValueObject.Create(args.Service),
            Taxable = args.Taxable,
            Discountable = args.Discountable,
            PreAuthorization = args.PreAuthorization,
            Refundable = args.Refundable,
            CreationTime = DateTime.UtcNow
        };
        // Each setter touches only its own property, so the order of these calls does not change
        // the result.
        mainEntity.SetServicePrice(args.ServicePrice);
        mainEntity.SetInsuranceCoveragePercentage(args.InsuranceCoveragePercentage);
        mainEntity.SetPatientPercentage(args.PatientPercentage);
        mainEntity.SetRefundablePercentage(args.RefundablePercentage);
        mainEntity.SetPatientPrice(args.PatientPrice);
        mainEntity.SetInsuranceCoveragePrice(args.InsuranceCoveragePrice);

        return mainEntity;
    }

    public void SetServicePrice(decimal value)
    {
        // Decimal rounding here is round-half-to-even, so 99.999995 lies midway and becomes
        // 100.00000, while 0.000004 becomes 0.
        ServicePrice = Math.Round(value, 5);
    }

    public void SetPatientPrice(decimal value)
    {
        PatientPrice = Math.Round(value, 5);
    }

    public void SetInsuranceCoveragePrice(decimal value)
    {
        InsuranceCoveragePrice = Math.Round(value, 5);
    }

    public void SetInsuranceCoveragePercentage(decimal value)
    {
        InsuranceCoveragePercentage = Math.Round(value, 5);
    }

    public void SetPatientPercentage(decimal value)
    {
        PatientPercentage = Math.Round(value, 5);
    }
    public void SetRefundablePercentage(decimal value)
    {
        RefundablePercentage = Math.Round(value, 5);
    }
}
