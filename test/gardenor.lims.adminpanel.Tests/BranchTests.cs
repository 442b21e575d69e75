/*
 * Exercises the branch manager against a real store. Each test signs in, creates branches through
 * the Create helper, and calls manager methods. It then checks two things: the rows read back
 * through a separate scope by Stored, and the local events captured by Published. The tests cover
 * code numbering, name checks and filters, activation and region copies. They also cover the child
 * collections a branch owns: HIS locations, testing units, additional info, working times and
 * branch users, each changed only through manager calls.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Branch;
using gardenor.lims.adminpanel.Args.WorkingTimes;
using gardenor.lims.adminpanel.Branch;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.Branch;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

/// <summary>
/// TenantA, UserId, SignIn, Published and GetRequiredService come from AdminpanelTestBase and are
/// used by every test here.
/// </summary>
public class BranchTests : AdminpanelTestBase
{
    /// <summary>
    /// One region id shared by every branch the helper creates. This lets UpdateBranchRegionAsync,
    /// which is keyed only by region id, reach both branches in the second test.
    /// </summary>
    private static readonly Guid RegionId = Guid.NewGuid();
    /// <summary>
    /// Resolved from the container on each access rather than held in a field.
    /// </summary>
    private IBranchManager Manager => GetRequiredService<IBranchManager>();

    /// <summary>
    /// Builds a complete, active branch with fresh provider and plan ids, then returns the result's
    /// Value. Tests that expect a refusal call Manager.CreateAsync directly so they can read
    /// Errors.
    /// </summary>
    private async Task<BranchEntity> Create(string name) => (await Manager.CreateAsync(BranchEntity.Create(new CreateBranchArgs
    {
        Id = Guid.NewGuid(), Name = name, ActiveStatus = true, RegionId = RegionId, RegionName = "Waer",
        CityName = "Homs", StateName = "Homs Governorate", CountryName = "Syria",
        InsuranceProviderId = Guid.NewGuid(), InsuranceProviderName = "Ins", CoveragePlanId = Guid.NewGuid(), CoveragePlanName = "Gold"
    }))).Value;

    /// <summary>The branch as saved, read through a DbContext of its own.</summary>
    private BranchEntity Stored(Guid id)
    {
        // Reading from the manager's own context could return its tracked instances and hide a
        // change that never reached the store. The scope is disposed on return.
        using var scope = Application.ServiceProvider.CreateScope();
        // Blocks on the async read so the helper can be used inline inside assertions.
        return scope.ServiceProvider.GetRequiredService<IBranchRepository>().GetAsync(id).Result;
    }

    [Fact]
    public async Task Branches_get_the_next_code_and_a_taken_name_fails()
    {
        // The sign-in lasts until the method ends. Later checks on TenantA in events and on the
        // current user depend on it.
        using var _ = SignIn();
        var main = await Create("Main");
        var second = await Create("Second");
        // Codes follow creation order: the first branch gets BC001 and the second BC002.
        Assert.Equal(("BC001", "BC002"), (main.BranchCode, second.BranchCode));
        var stored = Stored(main.Id);
        // Region and coverage-plan details given at creation are stored on the branch and read
        // back through Region and CoveragePlan.
        Assert.Equal(("Homs", "Homs Governorate", "Gold"), (stored.Region.CityName, stored.Region.StateName, stored.CoveragePlan.CovreagePlanName));

        // Only an id and a taken name are given. The clash is returned as a failed result with one
        // error, not thrown.
        var taken = await Manager.CreateAsync(BranchEntity.Create(new CreateBranchArgs { Id = Guid.NewGuid(), Name = "Main" }));
        Assert.Equal("Branch with name 'Main' already exists.", taken.Errors.Single().Message);
        // The refused create publishes nothing, so only the two successful creates appear, each
        // stamped with the signed-in tenant.
        Assert.Equal([(TenantA, main.Id, "Main"), (TenantA, second.Id, "Second")],
            Published<BranchCreatedLocalEto>().Select(e => (e.TenantId, e.BranchId, e.BranchName)));
    }

    [Fact]
    public async Task Branches_are_updated_filtered_activated_and_take_new_region_names()
    {
        using var _ = SignIn();
        var main = await Create("Main");
        var second = await Create("Second");

        // Renaming onto another branch's name fails and publishes no update event. That is why
        // exactly one BranchUpdatedLocalEto is expected after the next call.
        Assert.True((await Manager.UpdateAsync(second, new UpdateBranchArgs { Name = "Main" })).IsFailed);
        // One update changes the name, the active flag and a region field together.
        Assert.True((await Manager.UpdateAsync(second, new UpdateBranchArgs { Name = "East", ActiveStatus = false, CityName = "Hama" })).IsSuccess);
        var stored = Stored(second.Id);
        Assert.Equal(("East", false, "Hama"), (stored.Name, stored.ActiveStatus, stored.Region.CityName));
        var updated = Assert.Single(Published<BranchUpdatedLocalEto>());
        // The event carries the branch code, which the rename leaves as BC002.
        Assert.Equal((second.Id, "East", "BC002", false), (updated.BranchId, updated.BranchName, updated.BranchCode, updated.ActiveStatus));

        // The name filter trims and ignores case: ' MAI' finds Main only, since Second is now
        // East.
        Assert.Equal(main.Id, Assert.Single((await Manager.CreateFilteredQueryAsync(new BranchCreateFilteredQueryArgs { Name = " MAI" })).Value).Id);
        // ActiveStatus false finds just the branch that the update above deactivated.
        Assert.Equal(second.Id, Assert.Single((await Manager.CreateFilteredQueryAsync(new BranchCreateFilteredQueryArgs { ActiveStatus = false })).Value).Id);

        await Manager.DeactivateBranchAsync(main);
        await Manager.ActivateBranchAsync(second);
        // The update that set ActiveStatus false already published an active-change event for the
        // second branch. So the list starts (second, false) before the two explicit calls add
        // (main, false) and (second, true).
        Assert.Equal([(second.Id, false), (main.Id, false), (second.Id, true)],
            Published<BranchActiveChangedLocalEto>().Select(e => (e.BranchId, e.Active)));
        // [^1] is the last event, the activation, and it carries the signed-in user.
        Assert.Equal(UserId, Published<BranchActiveChangedLocalEto>()[^1].CurrentUser.Id);

        await Manager.UpdateBranchRegionAsync(new UpdateBranchRegionArgs { RegionId = RegionId, RegionName = "Old Town", CityName = "Homs City", StateName = "Homs", CountryName = "Syria" });
        // Both branches share RegionId, so both take the new region and city names.
        Assert.All(new[] { Stored(main.Id), Stored(second.Id) }, b => Assert.Equal(("Old Town", "Homs City"), (b.Region.RegionName, b.Region.CityName)));
    }

    [Fact]
    public async Task His_locations_are_added_updated_filtered_and_removed()
    {
        using var _ = SignIn();
        var main = await Create("Main");
        var other = await Create("Other");
        await Manager.AddHisLocationAsync(main, "Ward A", PriorityEnum.PRIORITY_1);
        await Manager.AddHisLocationAsync(main, "Ward B", PriorityEnum.PRIORITY_1);
        // A location name already used on main is accepted on another branch, since locations
        // belong to one branch.
        await Manager.AddHisLocationAsync(other, "Ward A", PriorityEnum.PRIORITY_1);
        // The id is read from the stored copy; the add calls' return values are not used.
        var wardA = Stored(main.Id).HISLocations.Single(x => x.HISLocationName == "Ward A");

        // Renames Ward A to Ward C, keeping its id.
        await Manager.UpdateBranchHISLocationAsync(main, wardA.Id, "Ward C", null);
        // The location filter trims and ignores case, so ' ward c' finds the renamed row.
        Assert.Equal(wardA.Id, Assert.Single((await Manager.CreateHISLocationsFilteredQueryAsync(main.Id, " ward c")).Value).Id);
        // With no search text, all of main's locations come back: two. Other's Ward A is not
        // counted.
        Assert.Equal(2, (await Manager.CreateHISLocationsFilteredQueryAsync(main.Id)).Value.Count());

        await Manager.RemoveHISLocationAsync(main, wardA.Id);
        Assert.Equal("Ward B", Assert.Single(Stored(main.Id).HISLocations).HISLocationName);
        // A second removal of the same location throws instead of returning a failure.
        var missing = await Assert.ThrowsAsync<BusinessException>(() => Manager.RemoveHISLocationAsync(main, wardA.Id));
        // Code here holds the not-found text itself.
        Assert.Equal($"Branch HIS Location 'Id '{wardA.Id}'' was not found.", missing.Code);
    }

    [Fact]
    public async Task Testing_units_are_added_with_their_users_updated_filtered_and_removed()
    {
        using var _ = SignIn();
        var main = await Create("Main");
        Guid ali = Guid.NewGuid(), sam = Guid.NewGuid();
        // Users are passed as id-to-name pairs; null means the unit starts with none.
        await Manager.AddTestingUnitAsync(main.Id, "Lab A", new Dictionary<Guid, string> { [ali] = "ali" });
        await Manager.AddTestingUnitAsync(main.Id, "Chemistry", null);
        // The duplicate check trims and ignores case, so ' lab a' clashes with 'Lab A'. It throws
        // UserFriendlyException rather than returning a failed result.
        await Assert.ThrowsAsync<UserFriendlyException>(() => Manager.AddTestingUnitAsync(main.Id, " lab a", null));

        var labA = Stored(main.Id).TestingUnits.Single(x => x.Name == "Lab A");
        // Each TestingUnitUser points back to its unit's id.
        Assert.Equal((labA.Id, ali), (labA.TestingUnitUsers.Single().TestingUnitId, labA.TestingUnitUsers.Single().UserId));

        // Renaming onto another unit's name in different case is refused the same way.
        await Assert.ThrowsAsync<UserFriendlyException>(() => Manager.UpdateTestingUnitAsync(main.Id, labA.Id, "CHEMISTRY", null));
        // A new user map replaces the old one: ali is gone and only sam remains.
        await Manager.UpdateTestingUnitAsync(main.Id, labA.Id, "Lab A", new Dictionary<Guid, string> { [sam] = "sam" });
        Assert.Equal(sam, Stored(main.Id).TestingUnits.Single(x => x.Id == labA.Id).TestingUnitUsers.Single().UserId);
        // 'CHEM ' is trimmed and matched without case, finding only Chemistry.
        Assert.Equal("Chemistry", Assert.Single((await Manager.CreateTestingUnitsFilteredQueryAsync(main.Id, "CHEM ")).Value).Name);

        await Manager.RemoveTestingUnitAsync(main.Id, labA.Id);
        Assert.Equal("Chemistry", Assert.Single(Stored(main.Id).TestingUnits).Name);
        // Removing an already removed unit throws.
        await Assert.ThrowsAsync<BusinessException>(() => Manager.RemoveTestingUnitAsync(main.Id, labA.Id));
    }

    [Fact]
    public async Task Additional_info_and_working_times_are_added_updated_and_removed()
    {
        using var _ = SignIn();
        var main = await Create("Main");
        var typeId = Guid.NewGuid();
        // Every entry from this factory shares one type id and must be all digits.
        CreateAdditionalInfoArgs Mobile(string value) => new()
            { AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "Mobile", AdditionalInfoValue = value, ValidationRegex = "^[0-9]+$" };

        await Manager.AddAdditionalInfoAsync(main, new AddAdditionalInfoToBranchArgs { BranchId = main.Id, BranchCode = "BC001", AdditionalInfo = [Mobile("0999")] });
        // One invalid value ('abc') refuses the whole call, and the valid '0999' beside it is not
        // added either. The stored list still holds a single entry below.
        var refused = await Assert.ThrowsAsync<UserFriendlyException>(() =>
            Manager.AddAdditionalInfoAsync(main, new AddAdditionalInfoToBranchArgs { AdditionalInfo = [Mobile("0999"), Mobile("abc")] }));
        Assert.Equal("The value of Mobile is not valid.", refused.Message);

        // The update is keyed by AdditionalInfoTypeId. It renames the type on the branch's entry;
        // the stored value and branch code stay as they were.
        await Manager.UpdateAdditionalInfoAsync(main.Id, new UpdateAdditionalInfoValueObjectArgs { AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "Cell" });
        var info = Assert.Single(Stored(main.Id).AdditionalInfo);
        Assert.Equal(("Cell", "0999", "BC001"), (info.AdditionalInfoTypeName, info.AdditionalInfoValue, info.BranchCode));
        await Manager.RemoveAdditionalInfoAsync(main);
        // Checked on the in-memory main, whose list the manager clears.
        Assert.Empty(main.AdditionalInfo);

        // DayOfWeek is given as an int and read back as Day cast to int.
        await Manager.AddWorkingTimesAsync(main, new AddWorkingTimesToBranchArgs
        {
            BranchId = main.Id, BranchCode = "BC001",
            WorkingTimes = [new WorkingTimeArgs { DayOfWeek = 1, Opening = TimeSpan.FromHours(8), Closing = TimeSpan.FromHours(16) },
                new WorkingTimeArgs { DayOfWeek = 2, Opening = TimeSpan.FromHours(8), Closing = TimeSpan.FromHours(14) }]
        });
        // Ordering by day makes the check independent of storage order. End.Hours is the closing
        // hour, 16 and 14.
        Assert.Equal([(1, 16), (2, 14)], Stored(main.Id).WorkingTimes.OrderBy(x => x.Day).Select(x => ((int)x.Day, x.End.Hours)));
        await Manager.RemoveWorkingTimesAsync(main);
        Assert.Empty(main.WorkingTimes);
    }

    [Fact]
    public async Task Branch_users_are_added_once_and_removed_by_value_and_by_user_id()
    {
        using var _ = SignIn();
        var main = await Create("Main");
        var other = await Create("Other");
        var sam = Guid.NewGuid();
        await Manager.AddBranchUserAsync(main.Id, UserId, "admin");
        // The repeated add of the same user to the same branch changes nothing, so main ends with
        // two users, not three.
        await Manager.AddBranchUserAsync(main.Id, UserId, "admin");
        await Manager.AddBranchUserAsync(main.Id, sam, "sam");
        // The same user on another branch is a separate row stamped with that branch's code,
        // BC002.
        await Manager.AddBranchUserAsync(other.Id, UserId, "admin");
        Assert.Equal(2, Stored(main.Id).BranchUsers.Count);
        Assert.Equal("BC002", Stored(other.Id).BranchUsers.Single().BranchCode);

        // Removes by the instance taken from main's own in-memory list.
        await Manager.RemoveBranhcUserAsync(main, main.BranchUsers.Single(x => x.UserId == sam));
        Assert.Equal(UserId, Assert.Single(Stored(main.Id).BranchUsers).UserId);

        // Removing by user id reaches every branch the user is on. Both in-memory branches end
        // empty, sam having already left main.
        await Manager.RemoveBranhcUserWithUserIdAsync(UserId);
        Assert.Empty(main.BranchUsers);
        Assert.Empty(other.BranchUsers);
    }
}
