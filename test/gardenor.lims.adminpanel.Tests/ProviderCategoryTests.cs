/*
 * Takes the provider category manager through creating rows, rejecting a duplicate name, searching
 * without regard to case, renaming with a clash check, and deleting, all in one test.
 */
using gardenor.lims.adminpanel.ProviderCategory;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class ProviderCategoryTests : AdminpanelTestBase
{
    [Fact]
    public async Task Provider_categories_are_created_filtered_renamed_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IProviderCategoryManager>();
        var gold = (await manager.CreateAsync(ProviderCategoryEntity.Create(Guid.NewGuid(), "Gold"))).Value;
        await manager.CreateAsync(ProviderCategoryEntity.Create(Guid.NewGuid(), "Silver"));

        var taken = await manager.CreateAsync(ProviderCategoryEntity.Create(Guid.NewGuid(), "Gold"));
        Assert.Equal("ProviderCategory with name 'Gold' already exists.", Assert.Single(taken.Errors).Message);
        // Upper-case "GOL" finds the mixed-case "Gold", so matching ignores case.
        Assert.Equal(gold.Id, Assert.Single((await manager.CreateFilteredQuery("GOL")).Value).Id);

        Assert.True((await manager.UpdateAsync(gold, "Platinum")).IsSuccess);
        // The failed rename keeps the name from the earlier successful rename, as the read below
        // shows.
        Assert.True((await manager.UpdateAsync(gold, "Silver")).IsFailed);
        Assert.Equal("Platinum", (await manager.GetAsync(gold.Id)).Value.Name);

        await manager.DeleteAsync(gold.Id);
        Assert.Equal("Silver", Assert.Single(await manager.GetQueryableAsync()).Name);
    }
}
