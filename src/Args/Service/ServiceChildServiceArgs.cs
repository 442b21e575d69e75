/*
 * Pairs a child service's id with its name for service input.
 */
namespace gardenor.lims.adminpanel.Args.Service;

public class ServiceChildServiceArgs
{
    public Guid ServiceId { get; set; }
    public string ServiceName { get; set; }
}
