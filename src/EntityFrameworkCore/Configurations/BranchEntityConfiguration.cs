/*
 * Maps the branch aggregate for EF Core: single owned values share the branch's table, and owned
 * collections get child tables keyed to the branch.
 */
using gardenor.lims.adminpanel.Branch;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

/// <summary>Testing units and HIS locations are entities of their own, loaded with their branch.</summary>
public class BranchEntityConfiguration : IEntityTypeConfiguration<BranchEntity>
{
    public void Configure(EntityTypeBuilder<BranchEntity> builder)
    {
        builder.OwnsOne(x => x.Region);
        builder.OwnsOne(x => x.CoveragePlan);
        builder.OwnsOne(x => x.InsuranceProvider);
        builder.OwnsMany(x => x.AdditionalInfo);
        builder.OwnsMany(x => x.WorkingTimes);
        builder.OwnsMany(x => x.BranchUsers);
        // The child side has no back-navigation; BranchId alone links each row to its branch.
        builder.HasMany(x => x.TestingUnits).WithOne().HasForeignKey(x => x.BranchId);
        builder.HasMany(x => x.HISLocations).WithOne().HasForeignKey(x => x.BranchId);
        // Every branch query joins these collections unless the query opts out with
        // IgnoreAutoIncludes.
        builder.Navigation(x => x.TestingUnits).AutoInclude();
        builder.Navigation(x => x.HISLocations).AutoInclude();
    }
}
