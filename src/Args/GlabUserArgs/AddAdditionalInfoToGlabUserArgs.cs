/*
 * Names a Glab user by id and lists the additional-info values to add.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;

namespace gardenor.lims.adminpanel.Args.GlabUserArgs;

public class AddAdditionalInfoToGlabUserArgs
{
    public Guid GlabUserId { get; set; }
    public List<CreateAdditionalInfoArgs> AdditionalInfo { get; set; }
}
