/*
 * Assigns a user, by id and name, to a testing unit identified by its long id; instances come only
 * through Create. Equality covers all three fields. TestingUnitId is whatever the caller passes,
 * so it stays 0 if taken from an unsaved unit.
 */
using Volo.Abp.Domain.Values;

namespace gardenor.lims.adminpanel.Branch.TestingUnit;

public class BranchTestingUnitUserValueObject : ValueObject
{
    public long TestingUnitId { get; internal set; }
    public Guid UserId { get; internal set; }
    public string UserName { get; internal set; }
    private BranchTestingUnitUserValueObject()
    {
    }
    public static BranchTestingUnitUserValueObject Create(long testingUnitId, Guid userId, string userName)
    {
        return new BranchTestingUnitUserValueObject
        {
            TestingUnitId = testingUnitId,
            UserName = userName,
            UserId = userId,
        };
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return TestingUnitId;
        yield return UserId;
        yield return UserName;
    }
}
