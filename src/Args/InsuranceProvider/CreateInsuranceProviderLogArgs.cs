/*
 * Data for one insurance provider log entry: the provider's id, code and name, the action, the
 * creator, the time, a description and the log type.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

public class CreateInsuranceProviderLogArgs
{
    public Guid InsuranceProviderId { get; set; }
    public string InsuranceProviderCode { get; set; }
    public string InsuranceProviderName { get; set; }
    public InsuranceProviderLogActionEnum LogAction { get; set; }
    public Guid CreatorId { get; set; }
    public string CreatorName { get; set; }
    public DateTime CreationTime { get; set; }
    public string ActionDescription { get; set; }
    public LogTypeEnum LogType { get; set; }
}
