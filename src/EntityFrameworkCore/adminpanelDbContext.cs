using gardenor.lims.adminpanel.Currency;
using gardenor.lims.adminpanel.PatientLocation;
using gardenor.lims.adminpanel.Phlebotomist;
using gardenor.lims.adminpanel.ProviderCategory;
using gardenor.lims.adminpanel.AdditionalInfo;
using gardenor.lims.adminpanel.AdditionalInfoType;
using gardenor.lims.adminpanel.Specialty;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore;

/// <summary>
/// The module's DbContext: a DbSet for each entity; the IEntityTypeConfiguration classes beside it
/// map value objects as owned types.
/// </summary>
public class adminpanelDbContext(DbContextOptions<adminpanelDbContext> options)
    : AbpDbContext<adminpanelDbContext>(options)
{
    public DbSet<SpecialtyEntity> Specialties { get; set; }
    public DbSet<CurrencyEntity> Currencies { get; set; }
    public DbSet<ProviderCategoryEntity> ProviderCategories { get; set; }
    public DbSet<PatientLocationEntity> PatientLocations { get; set; }
    public DbSet<PhlebotomistEntity> Phlebotomists { get; set; }
    public DbSet<AdditionalInfoTypeEntity> AdditionalInfoTypes { get; set; }
    public DbSet<AdditionalInfoEntity> AdditionalInfos { get; set; }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);
        builder.ApplyConfigurationsFromAssembly(typeof(adminpanelDbContext).Assembly);

        // Lookup keys (the byte value of an enum member, 0 included) are given, never generated.
        foreach (var entityType in builder.Model.GetEntityTypes()
                     .Where(t => !t.IsOwned() && t.FindPrimaryKey()?.Properties.Single().ClrType == typeof(byte)))
        {
            builder.Entity(entityType.ClrType).Property("Id").ValueGeneratedNever();
        }
    }
}
