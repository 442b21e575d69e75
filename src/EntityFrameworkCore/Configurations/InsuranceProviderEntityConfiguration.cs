/*
 * Maps an insurance provider with its category, address and linked requirements form as owned
 * values in the provider's table, and additional info and logs as owned collections in child
 * tables.
 */
using gardenor.lims.adminpanel.InsuranceProvider;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class InsuranceProviderEntityConfiguration : IEntityTypeConfiguration<InsuranceProviderEntity>
{
    public void Configure(EntityTypeBuilder<InsuranceProviderEntity> builder)
    {
        builder.OwnsOne(x => x.ProviderCategory);
        builder.OwnsOne(x => x.Address);
        builder.OwnsOne(x => x.LinkedRequirementsForm);
        builder.OwnsMany(x => x.AdditionalInfo);
        builder.OwnsMany(x => x.InsuranceProviderLogsList);
    }
}
