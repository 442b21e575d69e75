/*
 * A testing unit inside a branch, keyed by a long id, with creation and modification audit fields
 * and a list of assigned users. Create sets only BranchId and Name, leaving the id, creator and
 * times at their defaults. The user list changes only by wholesale replacement.
 */
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.Branch.TestingUnit;

public class BranchTestingUnitEntity : Entity<long>,IHasCreationTime, IMayHaveCreator, IHasModificationTime
{
    public string Name { get; internal set; }
    public Guid BranchId { get;  internal set; }
    public Guid? CreatorId { get; internal set; }
    public DateTime CreationTime { get; internal set; }
    public DateTime? LastModificationTime { get; internal set; }
    /// <summary>
    /// Read-only view over the same list that AddEditTestingUnitUserList replaces, so replacements
    /// show through it.
    /// </summary>
    public IReadOnlyCollection<BranchTestingUnitUserValueObject> TestingUnitUsers => testingUnitUsers;
    private readonly List<BranchTestingUnitUserValueObject> testingUnitUsers = new ();
    private BranchTestingUnitEntity()
    {

    }

    public static BranchTestingUnitEntity Create(Guid branchId, string name)
    {
        return new BranchTestingUnitEntity
        {
            BranchId = branchId,
            Name = name
        } ;
    }
    /// <summary>
    /// Replaces the list instead of merging it: an empty input removes every user, and duplicates
    /// in the input are kept as given.
    /// </summary>
    public void AddEditTestingUnitUserList(IReadOnlyCollection<BranchTestingUnitUserValueObject> testingUnitUserValueObjects)
    {
        testingUnitUsers.Clear();
        testingUnitUsers.AddRange(testingUnitUserValueObjects);
    }
}
