/*
 * Event payload with a tenant, an insurance provider's id, code and name, and an optional linked
 * requirements form given by nullable id and its name.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.InsuranceProvider;

public class InsuranceProviderUpdatedEto
{
    public Guid TenantId { get; set; }
    public Guid InsuranceProviderId { get; set; }
    public string InsuranceProviderCode { get; set; }
    public string InsuranceProviderName { get; set; }
    public Guid? LinkedRequirementsFormId { get; set; }
    public string LinkedRequirementsFormName { get; set; }
}
