namespace gardenor.lims.adminpanel.PatientLocation;

/// <summary>
/// Patient location of one tenant. Name uniqueness is enforced by PatientLocationManager.
/// </summary>
public class PatientLocationEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Name { get; internal set; }

    private PatientLocationEntity(Guid id) : base(id) { }

    public static PatientLocationEntity Create(Guid id, string name)
    {
        return new PatientLocationEntity(id) { Name = name };
    }
}
