/*
 * A Glab user's new data: login name, three-part name, contact, active and lockout flags, image
 * ids, employee and identity numbers, employment date, and attachments as strings.
 */
namespace gardenor.lims.adminpanel.Args.GlabUserArgs;

public class UpdateGlabUserArgs
{
    public string UserName { get; set; }
    public string GivenName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsActive { get; set; }
    public Guid? SignatureImage { get; set; }
    public Guid? UserPhoto { get; set; }
    public string EmployeeID { get; set; }
    public string IdentityNumber { get; set; }
    public DateTime? EmploymentDate { get; set; }
    public bool LockoutEnabled { get; set; }
    public List<string> Attachments { get; set; }
}
