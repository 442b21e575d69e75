/*
 * Event data for a branch's new active flag, with the tenant and acting user.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Branch;

public class BranchActiveChangedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid BranchId { get; set; }
    public bool Active { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
}
