/*
 * Exercises the lookup-list managers for nationalities, identity types, titles, tags and
 * specialties, plus two enum lookup repositories. Each manager refuses a taken name, both on
 * create and on rename, and filters by a case-insensitive part of the name. The nationality,
 * identity type and title managers publish an event for each update and delete that succeeds.
 * Titles are also unique by code, titles without a code do not clash, and the enum entities keep
 * the byte keys they are given.
 */
using gardenor.lims.adminpanel.EnumEntity;
using gardenor.lims.adminpanel.IdentityType;
using gardenor.lims.adminpanel.LocalEventArgs.IdentityType;
using gardenor.lims.adminpanel.LocalEventArgs.Nationality;
using gardenor.lims.adminpanel.LocalEventArgs.Title;
using gardenor.lims.adminpanel.Nationality;
using gardenor.lims.adminpanel.Specialty;
using gardenor.lims.adminpanel.Tag;
using gardenor.lims.adminpanel.Title;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class LookupListsTests : AdminpanelTestBase
{
    [Fact]
    public async Task Nationalities_are_created_filtered_renamed_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<NationalityManager>();
        var syrian = (await manager.CreateAsync(NationalityEntity.Create(Guid.NewGuid(), "Syrian"))).Value;
        var french = (await manager.CreateAsync(NationalityEntity.Create(Guid.NewGuid(), "French"))).Value;
        // The second Syrian fails with one error that names the taken name.
        var taken = await manager.CreateAsync(NationalityEntity.Create(Guid.NewGuid(), "Syrian"));
        Assert.Equal("Nationality with name 'Syrian' already exists.", taken.Errors.Single().Message);
        // The leading space is dropped and case is ignored, so " fr" matches only French.
        Assert.Equal(french.Id, Assert.Single((await manager.CreateFilteredQuery(" fr")).Value).Id);

        // Renaming French to a name another row holds fails. The later rename to Lebanese succeeds
        // and publishes the single updated event, so the refused rename published none.
        Assert.True((await manager.UpdateAsync(french, "Syrian")).IsFailed);
        await manager.UpdateAsync(french, "Lebanese");
        // The filter runs on the stored rows, so the new name has been saved.
        Assert.Equal(french.Id, Assert.Single((await manager.CreateFilteredQuery("leban")).Value).Id);
        Assert.Equal((french.Id, "Lebanese"), Assert.Single(Published<NationalityUpdatedLocalEto>().Select(e => (e.NationalityId, e.NationalityName))));

        await manager.DeleteAsync(syrian.Id);
        Assert.Equal((syrian.Id, TenantA), Assert.Single(Published<NationalityDeletedLocalEto>().Select(e => (e.NationalityId, e.TenantId))));
        // Deleting an id that is already gone throws EntityNotFoundException, and the count check
        // after it shows that no second deleted event was raised.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => manager.DeleteAsync(syrian.Id));
        Assert.Single(Published<NationalityDeletedLocalEto>());
    }

    [Fact]
    public async Task Identity_types_are_created_filtered_renamed_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IdentityTypeManager>();
        var passport = (await manager.CreateAsync(IdentityTypeEntity.Create(Guid.NewGuid(), "Passport"))).Value;
        var card = (await manager.CreateAsync(IdentityTypeEntity.Create(Guid.NewGuid(), "ID Card"))).Value;
        var taken = await manager.CreateAsync(IdentityTypeEntity.Create(Guid.NewGuid(), "Passport"));
        Assert.Equal("Identity Type with name 'Passport' already exists.", taken.Errors.Single().Message);
        // Trailing space and case are ignored, so "id " finds ID Card but not Passport.
        Assert.Equal(card.Id, Assert.Single((await manager.CreateFilteredQuery("id ")).Value).Id);

        Assert.True((await manager.UpdateAsync(card, "Passport")).IsFailed);
        await manager.UpdateAsync(card, "National ID");
        Assert.Single((await manager.CreateFilteredQuery("national")).Value);
        Assert.Equal((card.Id, "National ID"), Assert.Single(Published<IdentityTypeUpdatedLocalEto>().Select(e => (e.IdentityTypeId, e.IdentityTypeName))));

        await manager.DeleteAsync(passport.Id);
        Assert.Equal(passport.Id, Assert.Single(Published<IdentityTypeDeletedLocalEto>()).IdentityTypeId);
        // After Passport is deleted, only the renamed National ID row remains.
        Assert.Single(await manager.GetQueryableAsync());
    }

    [Fact]
    public async Task Titles_are_unique_by_name_and_code_and_found_by_code()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<ITitleManager>();
        var doctor = (await manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Doctor", "DR"))).Value;
        var mister = (await manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Mister", "MR"))).Value;
        // Name and code are checked separately: a repeated name with a new code fails on the name,
        // and a new name with a taken code fails on the code.
        Assert.Equal("Title with name 'Doctor' already exists.",
            (await manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Doctor", "X"))).Errors.Single().Message);
        Assert.Equal("Title with code 'MR' already exists.",
            (await manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Sir", "MR"))).Errors.Single().Message);

        Assert.Equal(mister.Id, (await manager.GetByCodeAsync("MR")).Value.Id);
        // A code that no title holds gives a null Value rather than throwing.
        Assert.Null((await manager.GetByCodeAsync("NO")).Value);
        Assert.Equal(doctor.Id, Assert.Single((await manager.CreateFilteredQuery("DOC")).Value).Id);

        Assert.True((await manager.UpdateAsync(mister, "Doctor")).IsFailed);
        await manager.UpdateAsync(mister, "Mr.");
        Assert.Equal((mister.Id, "Mr."), Assert.Single(Published<TitleUpdatedLocalEto>().Select(e => (e.TitleId, e.TitleName))));

        await manager.DeleteAsync(doctor.Id);
        Assert.Equal(doctor.Id, Assert.Single(Published<TitleDeletedLocalEto>()).TitleId);
        // With Doctor deleted, the only title left carries the new name Mr., so the rename was
        // stored.
        Assert.Equal("Mr.", Assert.Single(await manager.GetQueryableAsync()).Name);

        // Titles with no code do not clash over it.
        Assert.True((await manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Miss", null))).IsSuccess);
        Assert.True((await manager.CreateAsync(TitleEntity.Create(Guid.NewGuid(), "Madam", null))).IsSuccess);
    }

    [Fact]
    public async Task Tags_and_specialties_are_created_filtered_renamed_and_deleted()
    {
        using var _ = SignIn();
        var tags = GetRequiredService<ITagManager>();
        var urgent = (await tags.CreateAsync(TagEntity.Create(Guid.NewGuid(), "Urgent"))).Value;
        var vip = (await tags.CreateAsync(TagEntity.Create(Guid.NewGuid(), "VIP"))).Value;
        // Tags follow the same rules: a repeated name fails with a message, a rename to a taken
        // name fails, and the filter finds a part of the name in any case.
        Assert.Equal("Tag with name 'VIP' already exists.", (await tags.CreateAsync(TagEntity.Create(Guid.NewGuid(), "VIP"))).Errors.Single().Message);
        Assert.Equal(urgent.Id, Assert.Single((await tags.CreateFilteredQuery("urg")).Value).Id);
        Assert.True((await tags.UpdateAsync(urgent, "VIP")).IsFailed);
        await tags.UpdateAsync(urgent, "Critical");
        Assert.Single((await tags.CreateFilteredQuery("crit")).Value);
        await tags.DeleteAsync(vip.Id);
        // Deleting VIP leaves only the renamed Critical tag.
        Assert.Equal("Critical", Assert.Single(await tags.GetQueryableAsync()).Name);

        var specialties = GetRequiredService<ISpecialtyManager>();
        var cardiology = (await specialties.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Cardiology"))).Value;
        await specialties.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Hematology"));
        // Specialties refuse a repeated name both on create and on rename, and CARD finds
        // Cardiology whatever the case.
        Assert.True((await specialties.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Cardiology"))).IsFailed);
        Assert.True((await specialties.UpdateAsync(cardiology, "Hematology")).IsFailed);
        Assert.Equal(cardiology.Id, Assert.Single((await specialties.CreateFilteredQuery("CARD")).Value).Id);
    }

    [Fact]
    public async Task Enum_lookup_entities_are_stored_with_the_given_keys()
    {
        var genders = GetRequiredService<IRepository<GenderEnumEntity, byte>>();
        // The test passes in the keys 0 and 1; reading the rows back by those keys shows they are
        // kept as given, including 0.
        await genders.InsertManyAsync([GenderEnumEntity.Create(0, "Male"), GenderEnumEntity.Create(1, "Female")]);
        // The date format repository is resolved without a key type and is read back as a list.
        var formats = GetRequiredService<IRepository<DateFormatEnumEntity>>();
        await formats.InsertAsync(DateFormatEnumEntity.Create(0, "DayMonthYear", "dd/MM/yyyy"));

        Assert.Equal("Female", (await genders.GetAsync(1)).Name);
        Assert.Equal((byte)0, (await genders.GetAsync(0)).Id);
        Assert.Equal("dd/MM/yyyy", Assert.Single(await formats.GetListAsync()).Format);
    }
}
