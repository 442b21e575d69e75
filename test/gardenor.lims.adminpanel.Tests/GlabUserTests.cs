/*
 * Covers the lab user manager end to end. A clash on user name or email throws
 * `BusinessException`, while lookups by code, user id or user name return results. Updates publish
 * an attachment change event, and a lab-user update changes fewer fields. The tests also cover
 * branch roles, password reset, regex-checked additional info, and deletion. Changes are confirmed
 * through `Stored`, which reads the saved user rather than the tracked one. Later steps reuse ann
 * and bob as earlier steps left them, so the order matters.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.GlabUserArgs;
using gardenor.lims.adminpanel.GlabUser;
using gardenor.lims.adminpanel.LocalEventArgs.Shared;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class GlabUserTests : AdminpanelTestBase
{
    private IGlabUserManager Manager => GetRequiredService<IGlabUserManager>();

    /// <summary>
    /// Creates a lab user with the password "secret" and returns `Value` directly. A failed result
    /// therefore surfaces as a null user.
    /// </summary>
    private async Task<GlabUserEntity> Create(string userName, string email, string code, List<string> attachments = null)
        => (await Manager.CreateAsync(GlabUserEntity.Create(new CreateGlabUserArgs
        {
            Id = Guid.NewGuid(), UserId = Guid.NewGuid(), UserName = userName, Email = email, Code = code, Password = "secret", Attachments = attachments
        }))).Value;

    /// <summary>The user as saved, read through a DbContext of its own.</summary>
    private GlabUserEntity Stored(Guid id)
    {
        using var scope = Application.ServiceProvider.CreateScope();
        return scope.ServiceProvider.GetRequiredService<IGlabUserRepository>().GetAsync(id).Result;
    }

    [Fact]
    public async Task Lab_users_are_created_found_updated_given_roles_and_info_and_deleted()
    {
        using var _ = SignIn();
        // Ann starts with the attachment "cv.pdf", which the change event later reports as the old
        // list.
        var ann = await Create("ann", "ann@lab", "U1", ["cv.pdf"]);
        var bob = await Create("bob", "bob@lab", "U2");
        // A repeated user name throws `BusinessException` whose message names the user. The email
        // "x@lab" is new, so only the name clashes.
        Assert.Equal("GlabUser with Username: ann already exists.",
            (await Assert.ThrowsAsync<BusinessException>(() => Manager.CreateAsync(GlabUserEntity.Create(new CreateGlabUserArgs { Id = Guid.NewGuid(), UserName = "ann", Email = "x@lab" })))).Message);
        // A repeated email throws too, even with a new user name.
        await Assert.ThrowsAsync<BusinessException>(() => Manager.CreateAsync(GlabUserEntity.Create(new CreateGlabUserArgs { Id = Guid.NewGuid(), UserName = "cid", Email = "ann@lab" })));

        Assert.Equal("bob", (await Manager.GetAsync(bob.Id)).Value.UserName);
        // The code " u1 " has spaces around it and is lower case, yet it finds "U1".
        Assert.Equal(ann.Id, (await Manager.GetGlabUserByCodeAsync(" u1 ")).Value.Id);
        Assert.True((await Manager.GetGlabUserByCodeAsync("U9")).IsFailed);
        Assert.Equal(bob.Id, (await Manager.GetGlabUserByUserIdAsync(bob.UserId)).Value.Id);
        // User name lookup ignores case, so "BOB" finds "bob".
        Assert.Equal(bob.Id, (await Manager.GetGlabUserByUserNameAsync("BOB")).Value.Id);
        Assert.True((await Manager.GetGlabUserByUserNameAsync("zed")).IsFailed);
        // Both checks exclude the user passed in. "U1" and "ann" are taken for bob but free for
        // Ann, who holds them.
        Assert.Equal((true, false, true, false), (await Manager.CheckIfCodeIsNotUnique(bob.Id, "U1"), await Manager.CheckIfCodeIsNotUnique(ann.Id, "U1"),
            await Manager.CheckIfUserNameIsNotUnique(bob.Id, "ann"), await Manager.CheckIfUserNameIsNotUnique(ann.Id, "ann")));

        // Renaming bob to "ann" throws, even though his email stays his own.
        await Assert.ThrowsAsync<BusinessException>(() => Manager.UpdateAsync(bob, new UpdateGlabUserArgs { UserName = "ann", Email = "bob@lab" }));
        await Manager.UpdateAsync(ann, new UpdateGlabUserArgs { UserName = "anna", Email = "anna@lab", GivenName = "Anna", LastName = "Lee", Attachments = ["id.png"] });
        // Replacing the attachments publishes one event with the tenant, the old list "cv.pdf" and
        // the new list "id.png".
        var updated = Assert.Single(Published<AttachementUpdatedEto>());
        Assert.Equal((TenantA, "cv.pdf", "id.png"), (updated.TenantId, updated.OldAttachementList.Single(), updated.NewAttachementList.Single()));
        // With `isGlabUpdate`, the user name, email and given name change, but the last name stays
        // "Lee". The attachments, not passed, stay "id.png".
        await Manager.UpdateAsync(ann, new UpdateGlabUserArgs { UserName = "anne", Email = "anne@lab", GivenName = "Anne", LastName = "Kept" }, isGlabUpdate: true);
        var stored = Stored(ann.Id);
        Assert.Equal(("anne", "anne@lab", "Anne", "Lee", "id.png"), (stored.UserName, stored.Email, stored.GivenName, stored.LastName, stored.Attachments.Single()));

        // A user name of only whitespace gives a failed result.
        Assert.True((await Manager.UpdateUserNameAsync(bob, " ")).IsFailed);
        await Manager.UpdateUserNameAsync(bob, "robert");
        await Manager.UpdateCodeAsync(bob, "U7");
        Assert.Equal(("robert", "U7"), (Stored(bob.Id).UserName, Stored(bob.Id).Code));

        var mainBranch = Guid.NewGuid();
        // Branch roles are added to the tracked entity. The later saved read shows both branches
        // with their role lists.
        Manager.AddGlabUserBranchRoleValueObject(bob, GlabUserBranchAuthorityRoleValueObject.Create(bob.Id, bob.UserId, mainBranch, "Main", ["admin", "lab"], true));
        Manager.AddGlabUserBranchRoleValueObject(bob, GlabUserBranchAuthorityRoleValueObject.Create(bob.Id, bob.UserId, Guid.NewGuid(), "East", ["lab"], false));
        await Manager.UpdateLastLoginDateAsync(bob, new DateTime(2024, 5, 1));
        stored = Stored(bob.Id);
        Assert.Equal(new DateTime(2024, 5, 1), stored.LastLoginDate);
        // Sorting makes the check independent of stored order. Each entry reads as branch name, a
        // colon, then the roles joined by commas.
        Assert.Equal(["East:lab", "Main:admin,lab"], stored.UserBranchRoles.Select(r => r.AuthorityBranchName + ":" + string.Join(",", r.Roles)).Order());
        // Clears every branch role on the tracked entity. The saved read below finds none.
        Manager.RemoveAllGlabUserBranchRoleValueObject(bob);
        Assert.True((await Manager.ResetPasswordAsync(bob, "new-secret")).IsSuccess);
        // An empty password fails and leaves "new-secret" stored.
        Assert.True((await Manager.ResetPasswordAsync(bob, "")).IsFailed);
        Assert.Equal((0, "new-secret"), (Stored(bob.Id).UserBranchRoles.Count, Stored(bob.Id).Password));

        var phone = Guid.NewGuid();
        CreateAdditionalInfoArgs Info(Guid type, string name, string value) => new() { AdditionalInfoTypeId = type, AdditionalInfoTypeName = name, AdditionalInfoValue = value, ValidationRegex = "^[0-9]+$" };
        // "abc" fails the digits-only regex and throws `UserFriendlyException`.
        await Assert.ThrowsAsync<UserFriendlyException>(() => Manager.AddAdditionalInfoAsync(bob, new AddAdditionalInfoToGlabUserArgs { GlabUserId = bob.Id, AdditionalInfo = [Info(phone, "Phone", "abc")] }));
        await Manager.AddAdditionalInfoAsync(bob, new AddAdditionalInfoToGlabUserArgs { GlabUserId = bob.Id, AdditionalInfo = [Info(phone, "Phone", "0999"), Info(Guid.NewGuid(), "Ext", "12")] });
        // Renames the "Phone" entry, found by type id, to "Mobile" and keeps its value. The "Ext"
        // entry is untouched.
        await Manager.UpdateAdditionalInfoAsync(bob.Id, new UpdateAdditionalInfoValueObjectArgs { AdditionalInfoTypeId = phone, AdditionalInfoTypeName = "Mobile" });
        Assert.Equal(["Ext=12", "Mobile=0999"], Stored(bob.Id).AdditionalInfo.Select(x => $"{x.AdditionalInfoTypeName}={x.AdditionalInfoValue}").Order());
        // Removes every additional info entry from bob.
        await Manager.RemoveAdditionalInfoAsync(bob);
        Assert.Empty(bob.AdditionalInfo);

        await Manager.DeleteAsync(ann.Id);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Manager.GetAsync(ann.Id));
        // With Ann deleted, an empty filter returns only bob.
        Assert.Equal(bob.Id, Assert.Single((await Manager.CreateFilteredQuery(new GlabUserCreateFilteredQueryArgs())).Value).Id);
    }
}
