/*
 * Event payload carrying a tenant id and one insurance provider id.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.InsuranceProvider;

public class InsuranceProviderDeletedEto
{
    public Guid TenantId { get; set; }
    public Guid InsuranceProviderId { get; set; }
}
