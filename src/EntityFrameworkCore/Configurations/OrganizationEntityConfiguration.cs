/*
 * Maps an organization with its address as an owned value whose fields are stored in the
 * organization's table.
 */
using gardenor.lims.adminpanel.Organization;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class OrganizationEntityConfiguration : IEntityTypeConfiguration<OrganizationEntity>
{
    public void Configure(EntityTypeBuilder<OrganizationEntity> builder)
    {
        builder.OwnsOne(x => x.Address);
    }
}
