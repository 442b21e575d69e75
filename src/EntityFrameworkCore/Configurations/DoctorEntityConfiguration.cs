/*
 * Maps a doctor with the address as an owned value in the doctor's table, and specialties, users
 * and additional info as owned collections in child tables.
 */
using gardenor.lims.adminpanel.Doctor;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class DoctorEntityConfiguration : IEntityTypeConfiguration<DoctorEntity>
{
    public void Configure(EntityTypeBuilder<DoctorEntity> builder)
    {
        builder.OwnsOne(x => x.Address);
        builder.OwnsMany(x => x.Specialties);
        builder.OwnsMany(x => x.GlabUsers);
        builder.OwnsMany(x => x.AdditionalInfo);
    }
}
