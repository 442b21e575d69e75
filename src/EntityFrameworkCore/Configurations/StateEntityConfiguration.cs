/*
 * Maps a state with its country as an owned value whose fields are stored in the state's table.
 */
using gardenor.lims.adminpanel.State;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Configurations;

public class StateEntityConfiguration : IEntityTypeConfiguration<StateEntity>
{
    public void Configure(EntityTypeBuilder<StateEntity> builder)
    {
        builder.OwnsOne(x => x.Country);
    }
}
