/*
 * Names a doctor by id and lists the additional-info values to add.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;

namespace gardenor.lims.adminpanel.Args.Doctor;

public class AddAdditionalInfoToDoctorArgs
{
    public Guid DoctorId { get; set; }
    public List<CreateAdditionalInfoArgs> AdditionalInfo { get; set; }
}
