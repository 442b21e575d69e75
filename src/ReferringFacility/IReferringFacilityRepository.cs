/*
 * Repository contract for referring facilities keyed by Guid, adding no members to ABP's generic
 * repository.
 */
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.ReferringFacility;

public interface IReferringFacilityRepository : IRepository<ReferringFacilityEntity, Guid>
{
}
