/*
 * Event data with a branch's current name, code and active status within a tenant.
 */
namespace gardenor.lims.adminpanel.LocalEventArgs.Branch;

public class BranchUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public Guid BranchId { get; set; }
    public string BranchName { get; set; }
    public string BranchCode { get; set; }
    public bool ActiveStatus { get; set; }
}
