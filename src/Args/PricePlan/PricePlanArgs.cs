namespace gardenor.lims.adminpanel.Args.PricePlan;

/// <summary>
/// A default price plan: an insurance provider with one of its coverage plans.
/// </summary>
public class PricePlanArgs
{
    public Guid? InsuranceProviderId { get; set; }
    public string InsuranceProviderName { get; set; }
    public Guid? CoveragePlanId { get; set; }
    public string CoveragePlanName { get; set; }
}
