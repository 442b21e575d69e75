/*
 * Event payload with a tenant and two lists of attachment strings, the old list and the new.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Shared;

public class AttachementUpdatedEto
{
    public Guid TenantId { get; set; }
    public List<string> OldAttachementList { get; set; }
    public List<string> NewAttachementList { get; set; }
}
