using gardenor.lims.adminpanel.Data;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace gardenor.lims.adminpanel.EntityFrameworkCore;

/// <summary>
/// Creates the schema of adminpanelDbContext when it does not exist yet.
/// </summary>
public class EntityFrameworkCoreadminpanelDbSchemaMigrator(IServiceProvider serviceProvider)
    : IadminpanelDbSchemaMigrator, ITransientDependency
{
    public async Task MigrateAsync()
    {
        await serviceProvider.GetRequiredService<adminpanelDbContext>().Database.EnsureCreatedAsync();
    }
}
