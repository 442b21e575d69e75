/*
 * Links a coverage plan to a branch, holding the ids and codes of both plus the branch's name and
 * active flag.
 */
namespace gardenor.lims.adminpanel.Args.CoveragePlan;

public class CreateCoveragePlanBranchValueObjectArgs
{
    public Guid CoveragePlanId { get; set; }
    public string CoveragePlanCode { get; set; }
    public Guid BranchId { get; set; }
    public string BranchCode { get; set; }
    public string BranchName { get; set; }
    public bool BranchActive { get; set; }
}
