/*
 * Wires persistence into the application. It registers the module's context, a generic repository
 * for every entity the context exposes, and fifteen custom repository classes that take the place
 * of the generic ones. It then points every ABP context at an in-memory database, named once each
 * time the application starts.
 */
using gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;
using gardenor.lims.adminpanel.LocalizationText;
using gardenor.lims.adminpanel.Branch;
using gardenor.lims.adminpanel.CoveragePlan;
using gardenor.lims.adminpanel.CoveragePlanService;
using gardenor.lims.adminpanel.InsuranceProvider;
using gardenor.lims.adminpanel.City;
using gardenor.lims.adminpanel.Doctor;
using gardenor.lims.adminpanel.GlabUser;
using gardenor.lims.adminpanel.Organization;
using gardenor.lims.adminpanel.Patient;
using gardenor.lims.adminpanel.ReferringFacility;
using gardenor.lims.adminpanel.MainPriceListService;
using gardenor.lims.adminpanel.Region;
using gardenor.lims.adminpanel.Service;
using gardenor.lims.adminpanel.State;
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
        // Registers the context for injection and for ABP's unit of work.
        context.Services.AddAbpDbContext<adminpanelDbContext>(options =>
        {
            // Runs before the AddRepository calls. Each of those calls makes its class the
            // repository resolved for that entity, instead of the generic one.
            options.AddDefaultRepositories(includeAllEntities: true);
            options.AddRepository<LocalizationTextEntity, LocalizationTextRepository>();
            options.AddRepository<StateEntity, StateRepository>();
            options.AddRepository<CityEntity, CityRepository>();
            options.AddRepository<RegionEntity, RegionRepository>();
            options.AddRepository<BranchEntity, BranchRepository>();
            options.AddRepository<OrganizationEntity, OrganizationRepository>();
            options.AddRepository<ReferringFacilityEntity, ReferringFacilityRepository>();
            options.AddRepository<ServiceEntity, ServiceServiceRepository>();
            options.AddRepository<MainPriceListServiceEntity, MainPriceListServiceRepository>();
            options.AddRepository<GlabUserEntity, GlabUserRepository>();
            options.AddRepository<DoctorEntity, DoctorRepository>();
            options.AddRepository<PatientEntity, PatientRepository>();
            options.AddRepository<InsuranceProviderEntity, InsuranceProviderRepository>();
            options.AddRepository<CoveragePlanEntity, CoveragePlanRepository>();
            options.AddRepository<CoveragePlanServiceEntity, CoveragePlanServiceRepository>();
        });

        // The name is built once here, so every context instance in this process shares one store,
        // while each start of the application begins with an empty one.
        var databaseName = $"adminpanel-{Guid.NewGuid()}";
        Configure<AbpDbContextOptions>(options =>
        {
            // The non-generic Configure sets this as the default for every ABP DbContext, not only
            // adminpanelDbContext.
            options.Configure(configurationContext => configurationContext.DbContextOptions.UseInMemoryDatabase(databaseName));
        });
    }
}
