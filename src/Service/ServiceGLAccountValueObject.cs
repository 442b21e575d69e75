using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Service;

/// <summary>
/// A general-ledger account the service posts to.
/// </summary>
public class ServiceGLAccountValueObject : ValueObject
{
    public Guid GLAccountId { get; internal set; }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return GLAccountId;
    }
}
