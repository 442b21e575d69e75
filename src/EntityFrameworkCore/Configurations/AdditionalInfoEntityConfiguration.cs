/*
 * Maps additional-info records with their type as an owned value, stored in the record's own table
 * rather than as a separate entity.
 */
using gardenor.lims.adminpanel.AdditionalInfo;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class AdditionalInfoEntityConfiguration : IEntityTypeConfiguration<AdditionalInfoEntity>
{
    public void Configure(EntityTypeBuilder<AdditionalInfoEntity> builder)
    {
        builder.OwnsOne(x => x.AdditionalInfoType);
    }
}
