/*
 * Persistence contract for GlabUser records on the ABP generic repository, adding one update of
 * additional info for a given id.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.GlabUser;

public interface IGlabUserRepository : IRepository<GlabUserEntity, Guid>
{
    Task GlabUserAdditionalInfoUpdateAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);
}
