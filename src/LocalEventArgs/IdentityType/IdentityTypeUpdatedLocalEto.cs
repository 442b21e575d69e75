/*
 * Event payload with a tenant, an identity type's id and name, and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.IdentityType;

public class IdentityTypeUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid IdentityTypeId { get; set; }
    public string IdentityTypeName { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
