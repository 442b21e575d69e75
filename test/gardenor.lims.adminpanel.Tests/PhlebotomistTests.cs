/*
 * Tests the phlebotomist manager: creating one entry or a batch, filtering by name, by linked user
 * id or by both, deleting, and reporting name clashes. A batch with any clash stores none of its
 * entries.
 */
using gardenor.lims.adminpanel.Phlebotomist;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class PhlebotomistTests : AdminpanelTestBase
{
    /// <summary>
    /// A new service is resolved on each access, and both tests reach the manager only through this
    /// property.
    /// </summary>
    private IPhlebotomistManager Manager => GetRequiredService<IPhlebotomistManager>();

    [Fact]
    public async Task Phlebotomists_are_created_filtered_and_deleted()
    {
        using var _ = SignIn();
        var userId = Guid.NewGuid();
        var sara = (await Manager.CreateAsync(PhlebotomistEntity.Create(Guid.NewGuid(), "Sara Adel", userId))).Value;
        Assert.True((await Manager.CreateManyAsync([
            PhlebotomistEntity.Create(Guid.NewGuid(), "Omar Nabil", Guid.NewGuid()),
            PhlebotomistEntity.Create(Guid.NewGuid(), "Mona Sami", Guid.NewGuid())])).IsSuccess);

        Assert.Equal(3, (await Manager.CreateFilteredQuery()).Value.Count());
        Assert.Equal("Omar Nabil", Assert.Single((await Manager.CreateFilteredQuery(name: "omar")).Value).Name);
        Assert.Equal(sara.Id, Assert.Single((await Manager.CreateFilteredQuery(userId: userId)).Value).Id);
        // Both filters apply together, so a name that belongs to one row and a user id that
        // belongs to another row give no match.
        Assert.Empty((await Manager.CreateFilteredQuery(name: "omar", userId: userId)).Value);

        await Manager.DeleteAsync(sara.Id);
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Count());
    }

    [Fact]
    public async Task A_taken_name_fails_and_a_batch_with_one_inserts_nothing()
    {
        using var _ = SignIn();
        await Manager.CreateAsync(PhlebotomistEntity.Create(Guid.NewGuid(), "Sara Adel", Guid.NewGuid()));

        var one = await Manager.CreateAsync(PhlebotomistEntity.Create(Guid.NewGuid(), "Sara Adel", Guid.NewGuid()));
        Assert.Equal("Phlebotomist with name 'Sara Adel' already exists.", Assert.Single(one.Errors).Message);

        // Of the four entries, the first clashes with the stored row and the middle two clash with
        // each other. The batch reports one error for each clashing name, two in all, and inserts
        // nothing.
        var many = await Manager.CreateManyAsync([
            PhlebotomistEntity.Create(Guid.NewGuid(), "Sara Adel", Guid.NewGuid()),
            PhlebotomistEntity.Create(Guid.NewGuid(), "Omar Nabil", Guid.NewGuid()),
            PhlebotomistEntity.Create(Guid.NewGuid(), "Omar Nabil", Guid.NewGuid()),
            PhlebotomistEntity.Create(Guid.NewGuid(), "Mona Sami", Guid.NewGuid())]);
        Assert.Equal(
            ["Phlebotomist with name 'Sara Adel' already exists.", "Phlebotomist with name 'Omar Nabil' already exists."],
            many.Errors.Select(e => e.Message));
        // Only the row created before the batch remains, which shows that the failed batch left
        // nothing behind.
        Assert.Single(await Manager.GetQueryableAsync());
    }
}
