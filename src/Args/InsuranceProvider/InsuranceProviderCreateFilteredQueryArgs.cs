/*
 * Filter for insurance providers by name, code or a list of ids.
 */
namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

public class InsuranceProviderCreateFilteredQueryArgs
{
    public string Name { get; set; }
    public string Code { get; set; }
    public List<Guid> Ids { get; set; }
}
