using gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;
using gardenor.lims.adminpanel.LocalizationText;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace gardenor.lims.adminpanel.EntityFrameworkCore;

/// <summary>
/// Registers adminpanelDbContext on EF Core's in-memory provider, which stands for the database
/// server (one database an application), with a repository for every entity and the module's own
/// repository classes.
/// </summary>
[DependsOn(
    typeof(adminpanelDomainModule),
    typeof(AbpEntityFrameworkCoreModule)
)]
public class adminpanelEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAbpDbContext<adminpanelDbContext>(options =>
        {
            options.AddDefaultRepositories(includeAllEntities: true);
            options.AddRepository<LocalizationTextEntity, LocalizationTextRepository>();
        });

        var databaseName = $"adminpanel-{Guid.NewGuid()}";
        Configure<AbpDbContextOptions>(options =>
        {
            options.Configure(configurationContext => configurationContext.DbContextOptions.UseInMemoryDatabase(databaseName));
        });
    }
}
