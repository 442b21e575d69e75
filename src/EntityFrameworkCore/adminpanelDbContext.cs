using gardenor.lims.adminpanel.LocalizationText;
using gardenor.lims.adminpanel.Specialty;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Identity;

namespace gardenor.lims.adminpanel.EntityFrameworkCore;

/// <summary>
/// The module's DbContext: a DbSet for each entity; the IEntityTypeConfiguration classes beside it
/// map value objects as owned types.
/// </summary>
public class adminpanelDbContext(DbContextOptions<adminpanelDbContext> options)
    : AbpDbContext<adminpanelDbContext>(options)
{
    public DbSet<SpecialtyEntity> Specialties { get; set; }
    public DbSet<LocalizationTextEntity> LocalizationTexts { get; set; }
    public DbSet<IdentityUser> Users { get; set; }
    public DbSet<IdentityRole> Roles { get; set; }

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
