/*
 * Maps a user with branch roles and additional info as owned collections, stored in child tables
 * and always loaded with the user.
 */
using gardenor.lims.adminpanel.GlabUser;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class GlabUserEntityConfiguration : IEntityTypeConfiguration<GlabUserEntity>
{
    public void Configure(EntityTypeBuilder<GlabUserEntity> builder)
    {
        builder.OwnsMany(x => x.UserBranchRoles);
        builder.OwnsMany(x => x.AdditionalInfo);
    }
}
