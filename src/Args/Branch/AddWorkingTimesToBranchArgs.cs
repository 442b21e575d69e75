/*
 * Names a branch by id and code and lists the working times to add to it.
 */
using gardenor.lims.adminpanel.Args.WorkingTimes;

namespace gardenor.lims.adminpanel.Args.Branch;

public class AddWorkingTimesToBranchArgs
{
    public Guid BranchId { get; set; }
    public string BranchCode { get; set; }
    public List<WorkingTimeArgs> WorkingTimes { get; set; }
}
