/*
 * One working-hours entry for a branch: a day value and start and end times, tagged with the
 * branch id and code. Create assigns values as given, so Day can be any byte and Start is not
 * compared with End. Equality covers all five fields, so entries differing only in End are
 * distinct.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Branch;

public sealed class BranchWorkingTimeValueObject : ValueObject
{
    public Guid BranchId { get;   internal set; }
    public string BranchCode { get;   internal set; }
    public byte Day { get; internal set; }
    public TimeSpan Start { get;  internal set; }
    public TimeSpan End { get;   internal set; }
    private BranchWorkingTimeValueObject()
    {
    }
    public static BranchWorkingTimeValueObject Create(Guid branchId, string branchCode, byte day, TimeSpan start, TimeSpan end)
    {
       
        return new BranchWorkingTimeValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            Day = day,
            Start = start,
            End = end
        };
    }
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return Day;
        yield return Start;
        yield return End;
    }
}
