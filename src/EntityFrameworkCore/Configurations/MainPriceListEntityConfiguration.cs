/*
 * Maps a main price list with its logs as an owned collection, kept in a child table and loaded
 * with the list.
 */
using gardenor.lims.adminpanel.MainPriceList;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class MainPriceListEntityConfiguration : IEntityTypeConfiguration<MainPriceListEntity>
{
    public void Configure(EntityTypeBuilder<MainPriceListEntity> builder)
    {
        builder.OwnsMany(x => x.MainPriceListLogs);
    }
}
