namespace gardenor.lims.adminpanel.Args.Doctor;

/// <summary>Text filters are trimmed, case-insensitive parts; empty ones are not applied.</summary>
public class DoctorCreateFilteredQueryArgs
{
    public List<Guid> Ids { get; set; }
    public List<Guid> UserIds { get; set; }
    public string UserName { get; set; }
    public string Code { get; set; }
    public string Email { get; set; }
    public string Name { get; set; }
    public bool? IsActive { get; set; }
    public string PhoneNumber { get; set; }
}
