/*
 * Maps a patient with address, identity type, nationality and title as owned values in the
 * patient's table, and additional info as an owned collection in a child table.
 */
using gardenor.lims.adminpanel.Patient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class PatientEntityConfiguration : IEntityTypeConfiguration<PatientEntity>
{
    public void Configure(EntityTypeBuilder<PatientEntity> builder)
    {
        builder.OwnsOne(x => x.Address);
        builder.OwnsOne(x => x.IdentityType);
        builder.OwnsOne(x => x.Nationality);
        builder.OwnsOne(x => x.Title);
        builder.OwnsMany(x => x.AdditionalInfo);
    }
}
