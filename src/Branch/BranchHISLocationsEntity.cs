/*
 * Records one HIS location name attached to a branch by the branch's id, with a priority, a long
 * key and creation and modification audit fields. The factory sets only the branch id, the name
 * and the priority. The key and the audit values stay at their defaults here.
 */
using gardenor.lims.adminpanel.Enums;
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.Branch;

public class BranchHISLocationsEntity : Entity<long>, IHasCreationTime, IMayHaveCreator, IHasModificationTime, IHasEntityVersion
{
    public Guid BranchId { get; internal set; }
    public string HISLocationName { get; internal set; }
    /// <summary>
    /// Defaults to PRIORITY_1, though the factory always overwrites it with its priority argument.
    /// </summary>
    public PriorityEnum Priority { get; internal set; } = PriorityEnum.PRIORITY_1;
    public DateTime? LastModificationTime { get; internal set; }
    public Guid? CreatorId { get; internal set; }
    public DateTime CreationTime { get; internal set; }
    public int EntityVersion { get; internal set; }
    private BranchHISLocationsEntity()
    {

    }
    public static BranchHISLocationsEntity Create(Guid branchId, string name, PriorityEnum priority)
    {
        return new BranchHISLocationsEntity()
        {
            BranchId = branchId,
            HISLocationName = name,
            Priority = priority
        };
    }

}
