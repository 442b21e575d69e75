namespace gardenor.lims.adminpanel.Args.CoveragePlanService;

/// <summary>
/// The names are those of the entity, as the update logs compare them by name.
/// </summary>
public class UpdateCoveragePlanServiceArgs
{
    public decimal ServicePrice { get; set; }
    public decimal InsuranceCoveragePercentage { get; set; }
    public decimal PatientPercentage { get; set; }
    public decimal InsuranceCoveragePrice { get; set; }
    public decimal PatientPrice { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public decimal RefundablePercentage { get; set; }
}
