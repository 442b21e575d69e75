/*
 * Maps a city with its state and country as owned values, whose fields live in the city's table
 * and load with it.
 */
using gardenor.lims.adminpanel.City;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class CityEntityConfiguration : IEntityTypeConfiguration<CityEntity>
{
    public void Configure(EntityTypeBuilder<CityEntity> builder)
    {
        builder.OwnsOne(x => x.State);
        builder.OwnsOne(x => x.Country);
    }
}
