/*
 * Names an insurance provider by id and code and lists the additional-info values to add.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;

namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

public class InsuranceProviderAdditionalInfoArgs
{
    public Guid InsuranceProviderId { get; set; }
    public string InsuranceProviderCode { get; set; }
    public List<CreateAdditionalInfoArgs> AdditionalInfo { get; set; }
}
