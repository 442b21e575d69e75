/*
 * Event payload naming a tenant, an identity type id and the acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.IdentityType;

public class IdentityTypeDeletedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid IdentityTypeId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
