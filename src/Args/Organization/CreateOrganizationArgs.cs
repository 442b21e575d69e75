/*
 * Data for a new organization: name, contact, type, portal access with login name and password,
 * and an address with region id and names.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.Organization;

public class CreateOrganizationArgs
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public OrganizationTypeEnum Type { get; set; }
    public bool AccessPortal { get; set; }
    /// <summary>
    /// Nullable, so an organization can be created without a user id.
    /// </summary>
    public Guid? UserId { get; set; }
    public string LoginUserName { get; set; }
    public string Password { get; set; }
    public string AddressLine { get; set; }
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
}
