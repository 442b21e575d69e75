/*
 * Links a user to a branch by id, carrying the branch code and user name alongside, and is created
 * only through Create. Equality covers all four fields, so the same user and branch with a
 * differing UserName compare unequal.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Branch;

public class BranchUserValueObject : ValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; }
    public Guid UserId { get; internal set; }
    public string UserName { get; internal set; }
    private BranchUserValueObject()
    {
    }
    public static BranchUserValueObject Create(Guid branchId, string branchCode, Guid userId, string userName)
    {
        return new BranchUserValueObject
        {
            BranchId = branchId,
            BranchCode = branchCode,
            UserId = userId,
            UserName = userName
        };
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return UserId;
        yield return UserName;
    }
}
