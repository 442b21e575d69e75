/*
 * Adds a method that returns every stored localization text as one list, read in a single query.
 */
using gardenor.lims.adminpanel.LocalizationText;
using gardenor.lims.adminpanel.LocalizationText.Contributors;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class LocalizationTextRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, LocalizationTextEntity, Guid>(dbContextProvider), ILocalizationTextRepository
{
    public async Task<List<LocalizationTextEntity>> GetAllAsync()
    {
        // Reads straight from the DbSet with the context's default tracking.
        return await (await GetDbSetAsync()).ToListAsync();
    }
}
