/*
 * Maps a branch testing unit with its users as an owned collection, kept in a child table and
 * loaded with the unit.
 */
using gardenor.lims.adminpanel.Branch.TestingUnit;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class BranchTestingUnitEntityConfiguration : IEntityTypeConfiguration<BranchTestingUnitEntity>
{
    public void Configure(EntityTypeBuilder<BranchTestingUnitEntity> builder)
    {
        builder.OwnsMany(x => x.TestingUnitUsers);
    }
}
