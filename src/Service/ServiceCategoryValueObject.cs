using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Service;

/// <summary>
/// A category the service is filed under.
/// </summary>
public class ServiceCategoryValueObject : ValueObject
{
    public Guid CategoryId { get; internal set; }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return CategoryId;
    }
}
