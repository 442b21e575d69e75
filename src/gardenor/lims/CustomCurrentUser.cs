namespace gardenor.lims;

/// <summary>
/// A copy of the signed-in user that events carry.
/// </summary>
public class CustomCurrentUser
{
    public Guid? Id { get; set; }
    public string UserName { get; set; }
    public Guid? TenantId { get; set; }
}
