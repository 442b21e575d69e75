/*
 * Names a patient by id and lists the additional-info values to add.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;

namespace gardenor.lims.adminpanel.Args.PatientArgs;

public class AddAdditionalInfoToPatientArgs
{
    public Guid PatientId { get; set; }
    public List<CreateAdditionalInfoArgs> AdditionalInfo { get; set; }
}
