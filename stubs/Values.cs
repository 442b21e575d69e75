// Stand-in for Volo.Abp.Domain.Values.ValueObject of the ABP package Volo.Abp.Ddd.Domain, which no
// registry serves: two value objects are equal when their atomic values are.
namespace Volo.Abp.Domain.Values;

public abstract class ValueObject
{
    protected abstract IEnumerable<object> GetAtomicValues();

    public bool ValueEquals(object obj)
    {
        if (obj == null || obj.GetType() != GetType())
        {
            return false;
        }
        return GetAtomicValues().SequenceEqual(((ValueObject)obj).GetAtomicValues());
    }
}
