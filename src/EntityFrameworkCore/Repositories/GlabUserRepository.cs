/*
 * Loads one user tracked, rebuilds its additional-info entries of the given type from new type
 * data, and saves at once through the context.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.GlabUser;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class GlabUserRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, GlabUserEntity, Guid>(dbContextProvider), IGlabUserRepository
{
    /// <summary>Rewrites the type data of the user's entries of that additional-info type.</summary>
    public async Task GlabUserAdditionalInfoUpdateAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        var glabUser = await GetAsync(id);
        // Other types pass through unchanged. Matching entries keep the user id, type id and
        // value. ToList builds the list before the add method touches the collection.
        glabUser.AddGlabUserAdditionalInfoList(glabUser.AdditionalInfo.Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x
            : GlabUserAdditionalInfoValueObject.Create(x.GlabUserId, x.AdditionalInfoTypeId, args.AdditionalInfoTypeName,
                x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness)).ToList());
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
