/*
 * Maps a region with its city, state and country as owned values, whose fields sit in the region's
 * table and load with it.
 */
using gardenor.lims.adminpanel.Region;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class RegionEntityConfiguration : IEntityTypeConfiguration<RegionEntity>
{
    public void Configure(EntityTypeBuilder<RegionEntity> builder)
    {
        builder.OwnsOne(x => x.City);
        builder.OwnsOne(x => x.State);
        builder.OwnsOne(x => x.Country);
    }
}
