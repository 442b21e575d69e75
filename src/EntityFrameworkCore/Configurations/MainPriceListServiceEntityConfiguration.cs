/*
 * Maps a price-list service row that holds copies of its price list and service as owned values
 * stored in the row's own table.
 */
using gardenor.lims.adminpanel.MainPriceListService;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class MainPriceListServiceEntityConfiguration : IEntityTypeConfiguration<MainPriceListServiceEntity>
{
    public void Configure(EntityTypeBuilder<MainPriceListServiceEntity> builder)
    {
        builder.OwnsOne(x => x.MainPriceList);
        builder.OwnsOne(x => x.Service);
    }
}
