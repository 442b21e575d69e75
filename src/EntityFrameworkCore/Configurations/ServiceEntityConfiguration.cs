/*
 * Maps a service with questions, child services, categories, GL accounts and lab sections as owned
 * collections, each in a child table.
 */
using gardenor.lims.adminpanel.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class ServiceEntityConfiguration : IEntityTypeConfiguration<ServiceEntity>
{
    public void Configure(EntityTypeBuilder<ServiceEntity> builder)
    {
        builder.OwnsMany(x => x.Questions);
        builder.OwnsMany(x => x.ChildService);
        // EF Core fills and reads ChildService through the field childServices instead of through
        // the property.
        builder.Navigation(x => x.ChildService).HasField("childServices");
        builder.OwnsMany(x => x.Categories);
        builder.OwnsMany(x => x.GLAccounts);
        builder.OwnsMany(x => x.LabSections);
    }
}
