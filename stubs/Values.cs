// Stand-in for Volo.Abp.Domain.Values.ValueObject of the ABP package Volo.Abp.Ddd.Domain, which no
// registry serves: the base of the value objects, each of which gives its atomic values.
namespace Volo.Abp.Domain.Values;

public abstract class ValueObject
{
    protected abstract IEnumerable<object> GetAtomicValues();
}
