/*
 * Gives referring facilities their own repository class, which has only the inherited generic
 * operations; the module registers it as their repository.
 */
using gardenor.lims.adminpanel.ReferringFacility;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class ReferringFacilityRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, ReferringFacilityEntity, Guid>(dbContextProvider), IReferringFacilityRepository
{
}
