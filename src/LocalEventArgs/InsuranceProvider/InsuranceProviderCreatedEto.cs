/*
 * Event payload with a tenant and an insurance provider's id and code.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.InsuranceProvider;

public class InsuranceProviderCreatedEto
{
    public Guid TenantId { get; set; }
    public Guid InsuranceProviderId { get; set; }
    public string InsuranceProviderCode { get; set; }
}
