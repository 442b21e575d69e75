/*
 * Copy of a service as a coverage plan service row holds it, on both create and update: codes,
 * name, service type, and printable, profile and active flags.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.CoveragePlanService;

public class CreateUpdateCoveragePlanServiceValueObjectArgs
{
    public Guid ServiceId { get; set; }
    public string ServiceHisCode { get; set; }
    public string ServiceCode { get; set; }
    public string ServiceName { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public bool IsPrintable { get; set; }
    public bool IsProfile { get; set; }
    public bool IsActive { get; set; }
}
