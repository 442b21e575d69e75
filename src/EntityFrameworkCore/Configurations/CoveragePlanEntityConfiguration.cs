/*
 * Maps a coverage plan with six single owned values stored in its own table: the three price-list
 * slots, the requirements form, and copies of the currency and provider. Allowed branches and logs
 * are owned collections in child tables.
 */
using gardenor.lims.adminpanel.CoveragePlan;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class CoveragePlanEntityConfiguration : IEntityTypeConfiguration<CoveragePlanEntity>
{
    public void Configure(EntityTypeBuilder<CoveragePlanEntity> builder)
    {
        builder.OwnsOne(x => x.LinkedRequirementsForm);
        builder.OwnsOne(x => x.ParentCoveragePlan);
        builder.OwnsOne(x => x.ComplementaryCoveragePlan);
        builder.OwnsOne(x => x.LastComplementaryCoveragePlan);
        builder.OwnsOne(x => x.Currency);
        builder.OwnsOne(x => x.InsuranceProvider);
        builder.OwnsMany(x => x.AllowedBranches);
        builder.OwnsMany(x => x.CoveragePlanLogs);
    }
}
