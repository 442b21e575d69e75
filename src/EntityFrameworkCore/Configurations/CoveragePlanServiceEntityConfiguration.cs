/*
 * Maps a plan-service row that holds its plan, service and main price list as owned values in the
 * row's table, so each row carries its own copies.
 */
using gardenor.lims.adminpanel.CoveragePlanService;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class CoveragePlanServiceEntityConfiguration : IEntityTypeConfiguration<CoveragePlanServiceEntity>
{
    public void Configure(EntityTypeBuilder<CoveragePlanServiceEntity> builder)
    {
        builder.OwnsOne(x => x.CoveragePlan);
        builder.OwnsOne(x => x.Service);
        builder.OwnsOne(x => x.MainPriceList);
    }
}
