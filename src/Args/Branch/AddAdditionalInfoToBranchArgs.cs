/*
 * Names a branch by id and code and lists the additional-info values to add to it.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;

namespace gardenor.lims.adminpanel.Args.Branch;

public class AddAdditionalInfoToBranchArgs
{
    public Guid BranchId { get; set; }
    public string BranchCode { get; set; }
    public List<CreateAdditionalInfoArgs> AdditionalInfo { get; set; }
}
