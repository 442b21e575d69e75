/*
 * Event data naming a newly created branch within a tenant.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Branch;

public class BranchCreatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid BranchId { get; set; }
    public string BranchName { get; set; }
}
