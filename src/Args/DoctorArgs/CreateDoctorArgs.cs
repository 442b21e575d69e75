namespace gardenor.lims.adminpanel.Args.DoctorArgs;

/// <summary>An empty password is replaced by a generated one.</summary>
public class CreateDoctorArgs : UpdateDoctorArgs
{
    public Guid Id { get; set; }
    public Guid? UserId { get; set; }
}
