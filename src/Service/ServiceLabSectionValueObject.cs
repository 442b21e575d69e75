using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Service;

/// <summary>
/// A lab section that performs the service.
/// </summary>
public class ServiceLabSectionValueObject : ValueObject
{
    public Guid LabSectionId { get; internal set; }
    public string LabSectionName { get; internal set; }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return LabSectionId;
        yield return LabSectionName;
    }
}
