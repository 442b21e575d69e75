/*
 * Exercises the patient location manager from start to finish in one test: creating rows,
 * rejecting a duplicate name, filtering without regard to case, renaming with a clash check, and
 * deleting. Each step works on the rows left by the steps before it.
 */
using gardenor.lims.adminpanel.PatientLocation;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class PatientLocationTests : AdminpanelTestBase
{
    [Fact]
    public async Task Patient_locations_are_created_filtered_renamed_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IPatientLocationManager>();
        var ward = (await manager.CreateAsync(PatientLocationEntity.Create(Guid.NewGuid(), "Ward A"))).Value;
        await manager.CreateAsync(PatientLocationEntity.Create(Guid.NewGuid(), "Outpatient"));

        var taken = await manager.CreateAsync(PatientLocationEntity.Create(Guid.NewGuid(), "Ward A"));
        Assert.Equal("PatientLocation with name 'Ward A' already exists.", Assert.Single(taken.Errors).Message);
        // Filtering with lower-case "ward" finds the row whose name starts with a capital, so the
        // match ignores case, and "Outpatient" does not contain it.
        Assert.Equal(ward.Id, Assert.Single((await manager.CreateFilteredQuery("ward")).Value).Id);

        Assert.True((await manager.UpdateAsync(ward, "Ward B")).IsSuccess);
        // Renaming onto another row's name fails, and the read below confirms that the stored name
        // is still the one from the earlier successful rename.
        var renameTaken = await manager.UpdateAsync(ward, "Outpatient");
        Assert.Equal("PatientLocation with name 'Outpatient' already exists.", Assert.Single(renameTaken.Errors).Message);
        Assert.Equal("Ward B", (await manager.GetAsync(ward.Id)).Value.Name);

        await manager.DeleteAsync(ward.Id);
        Assert.Equal("Outpatient", Assert.Single(await manager.GetQueryableAsync()).Name);
    }
}
