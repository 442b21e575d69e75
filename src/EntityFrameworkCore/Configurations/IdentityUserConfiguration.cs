/*
 * Maps the identity user's Roles collection as owned entries, stored in a child table and loaded
 * with the user.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Volo.Abp.Identity;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class IdentityUserConfiguration : IEntityTypeConfiguration<IdentityUser>
{
    public void Configure(EntityTypeBuilder<IdentityUser> builder)
    {
        builder.OwnsMany(u => u.Roles);
    }
}
