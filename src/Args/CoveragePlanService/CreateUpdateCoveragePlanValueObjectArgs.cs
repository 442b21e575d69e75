/*
 * Copy of a coverage plan in a coverage plan service: id, code, name and synchronization lock.
 */
namespace gardenor.lims.adminpanel.Args.CoveragePlanService;

public class CreateUpdateCoveragePlanValueObjectArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public bool LockSynchronization { get; set; }
}
