namespace gardenor.lims.adminpanel.Phlebotomist;

/// <summary>
/// Phlebotomist of one tenant, linked to the user who signs in as them. Name uniqueness is
/// enforced by PhlebotomistManager.
/// </summary>
public class PhlebotomistEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Name { get; internal set; }
    public Guid UserId { get; internal set; }

    private PhlebotomistEntity(Guid id) : base(id) { }

    public static PhlebotomistEntity Create(Guid id, string name, Guid userId)
    {
        return new PhlebotomistEntity(id) { Name = name, UserId = userId };
    }
}
