using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.Organization;

/// <summary>
/// A null or blank field does not filter.
/// </summary>
public class OrganizationCreateFilteredQueryArgs
{
    public string Name { get; set; }
    public OrganizationTypeEnum? Type { get; set; }
    public string PhoneNumber { get; set; }
}
