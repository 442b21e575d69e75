/*
 * Drives the doctor and patient managers through their whole lifecycle. This covers creation with
 * uniqueness checks, lookup by user id and code, partial and lab-user updates, bulk renames of
 * copied lookup names, additional info checked against a regex, and deletion. Every write is
 * checked through `Stored`, which reads the saved row rather than the tracked entity. The steps
 * within each test build on each other, so their order matters. Doctors report a code clash on
 * update as a failed result. Patients throw `BusinessException`.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Doctor;
using gardenor.lims.adminpanel.Args.DoctorArgs;
using gardenor.lims.adminpanel.Args.PatientArgs;
using gardenor.lims.adminpanel.Doctor;
using gardenor.lims.adminpanel.Patient;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class DoctorPatientTests : AdminpanelTestBase
{
    /// <summary>
    /// Every doctor and patient is created in this one region, so a rename by region id reaches all
    /// of them.
    /// </summary>
    private static readonly Guid RegionId = Guid.NewGuid();

    /// <summary>The entity as saved, read through a DbContext of its own.</summary>
    private T Stored<T>(Guid id) where T : class, IEntity<Guid>
    {
        using var scope = Application.ServiceProvider.CreateScope();
        return scope.ServiceProvider.GetRequiredService<IRepository<T, Guid>>().GetAsync(id).Result;
    }

    /// <summary>
    /// The regex "^[0-9]+$" accepts only digits. "x1" fails it, while "0999" and "12" pass.
    /// </summary>
    private static CreateAdditionalInfoArgs Info(Guid type, string value)
        => new() { AdditionalInfoTypeId = type, AdditionalInfoTypeName = "Phone", AdditionalInfoValue = value, ValidationRegex = "^[0-9]+$" };

    [Fact]
    public async Task Doctors_are_created_found_updated_linked_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IDoctorManager>();
        // Creates a doctor with a login, a region and an optional password. The result is returned
        // unchecked, so callers test `IsFailed` or read `Value`.
        async Task<Result<DoctorEntity>> Create(string name, string code, string password = null) => await manager.CreateAsync(DoctorEntity.Create(new CreateDoctorArgs
        {
            Id = Guid.NewGuid(), UserId = Guid.NewGuid(), Name = name, UserName = name.ToLower(), Email = $"{name}@lab", Code = code, Password = password,
            RegionId = RegionId, RegionName = "Waer", CityName = "Homs"
        }));
        var ann = (await Create("Ann", "D1")).Value;
        var bob = (await Create("Bob", "D2", "secret")).Value;
        // With no password given, a password is stored in this shape: a lower-case letter, an
        // upper-case letter, a digit, three letters or digits, then "*".
        Assert.Matches("^[a-z][A-Z][0-9][a-zA-Z0-9]{3}\\*$", Stored<DoctorEntity>(ann.Id).Password);
        // A password that is given is stored exactly as passed. The address keeps the region name
        // from the create args.
        Assert.Equal(("secret", "Waer"), (Stored<DoctorEntity>(bob.Id).Password, Stored<DoctorEntity>(bob.Id).Address.RegionName));
        Assert.Equal("Doctor with Code: D1 already exists.", (await Create("Cid", "D1")).Errors.Single().Message);
        // A new code does not save a second "Ann". The name, user name and email all repeat Ann's,
        // and the create fails.
        Assert.True((await Create("Ann", "D3")).IsFailed);
        // Doctors with no email or user name do not clash over them.
        DoctorEntity NoLogin(string code) => DoctorEntity.Create(new CreateDoctorArgs { Id = Guid.NewGuid(), Name = "Walk-in", Code = code });
        Assert.True((await manager.CreateAsync(NoLogin("D6"))).IsSuccess);
        Assert.True((await manager.CreateAsync(NoLogin("D7"))).IsSuccess);

        Assert.Equal(bob.Id, (await manager.GetDoctorByUserIdAsync(bob.UserId.Value)).Value.Id);
        // The code " d1" has a leading space and is lower case, yet it finds "D1". Code lookup is
        // therefore trimmed and case-insensitive.
        Assert.Equal(ann.Id, (await manager.GetDoctorByCodeAsync(" d1")).Value.Id);
        // An unknown code gives a failed result, not an exception.
        Assert.True((await manager.GetDoctorByCodeAsync("D9")).IsFailed);

        // Moving bob to Ann's code "D1" fails and leaves him on "D2".
        Assert.True((await manager.UpdateAsync(bob, new UpdateDoctorArgs { Code = "D1" })).IsFailed);
        await manager.UpdateAsync(bob, new UpdateDoctorArgs { Name = "Robert", PatientDiscount = 5, IsActive = true });
        // With `isGlabUpdate`, the name "Rob" is applied, but bob keeps code "D2" and stays
        // active. The check below shows this.
        await manager.UpdateAsync(bob, new UpdateDoctorArgs { Name = "Rob", Code = "D8", IsActive = false }, isGlabUpdate: true);
        var stored = Stored<DoctorEntity>(bob.Id);
        // The discount of 5 comes from the earlier update. `Address` is null because neither
        // update passed region data.
        Assert.Equal(("Rob", "D2", 5m, true, null), (stored.Name, stored.Code, stored.PatientDiscount, stored.IsActive, stored.Address));
        // The check counts other doctors only. "D1" is taken for bob but free for Ann, who holds
        // it.
        Assert.Equal((true, false), (await manager.CheckIfCodeIsNotUnique(bob.Id, "D1"), await manager.CheckIfCodeIsNotUnique(ann.Id, "D1")));
        await manager.UpdateCodeAsync(bob, "D5");
        // Renames the region in every doctor address with `RegionId`. Ann picks up "Old Town"
        // below.
        await manager.UpdateDoctorAddressAsync(new UpdateDoctorAddressArgs { RegionId = RegionId, RegionName = "Old Town", CityName = "Homs" });
        var userId = Guid.NewGuid();
        // Replaces the linked user id, user name and email in one call. The code set just before
        // also survives.
        await manager.UpdateDoctorUserAsync(bob, userId, "rob", "rob@lab");
        stored = Stored<DoctorEntity>(bob.Id);
        Assert.Equal(("D5", userId, "rob", "rob@lab"), (stored.Code, stored.UserId.Value, stored.UserName, stored.Email));
        Assert.Equal("Old Town", Stored<DoctorEntity>(ann.Id).Address.RegionName);

        var labUser = Guid.NewGuid();
        var specialty = Guid.NewGuid();
        // Both lists are added to the tracked entity directly, not through a manager call.
        bob.AddDoctorGlabUsersList([DoctorGlabUserValueObject.Create(bob.Id, labUser, "lab")]);
        bob.AddDoctorSpecialtiesList([DoctorSpecialtyValueObject.Create(bob.Id, specialty, "Cardiology")]);
        // Only `IsActive` is checked in the saved row here. The lists are then read back through
        // the manager by doctor id.
        await manager.ToggleUserActivationAsync(bob, false);
        Assert.False(Stored<DoctorEntity>(bob.Id).IsActive);
        Assert.Equal(labUser, Assert.Single((await manager.GetDoctorGlabUsersIdsListAsync(bob.Id)).Value));
        Assert.Equal(specialty, Assert.Single((await manager.GetDoctorSpecialtiesIdsListAsync(bob.Id)).Value));
        // A doctor with no lab users gets a successful, empty list.
        Assert.Empty((await manager.GetDoctorGlabUsersIdsListAsync(ann.Id)).Value);

        var phone = Guid.NewGuid();
        // A value that fails its type's regex throws `UserFriendlyException` rather than returning
        // a failed result.
        await Assert.ThrowsAsync<UserFriendlyException>(() => manager.AddAdditionalInfoAsync(bob, new AddAdditionalInfoToDoctorArgs { DoctorId = bob.Id, AdditionalInfo = [Info(phone, "x1")] }));
        await manager.AddAdditionalInfoAsync(bob, new AddAdditionalInfoToDoctorArgs { DoctorId = bob.Id, AdditionalInfo = [Info(phone, "0999")] });
        // Renames the info type, found by its id, and keeps the stored value "0999".
        await manager.UpdateAdditionalInfoAsync(bob.Id, new UpdateAdditionalInfoValueObjectArgs { AdditionalInfoTypeId = phone, AdditionalInfoTypeName = "Mobile" });
        await manager.UpdateLastLoginDateAsync(bob, new DateTime(2024, 5, 1));
        stored = Stored<DoctorEntity>(bob.Id);
        Assert.Equal(("Mobile", "0999", new DateTime(2024, 5, 1)), (stored.AdditionalInfo.Single().AdditionalInfoTypeName, stored.AdditionalInfo.Single().AdditionalInfoValue, stored.LastLoginDate));

        await manager.DeleteAsync(ann.Id);
        // Once deleted, `GetAsync` throws `EntityNotFoundException`.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => manager.GetAsync(ann.Id));
    }

    [Fact]
    public async Task Patients_are_created_found_updated_given_copied_lookups_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IPatientManager>();
        Guid nationality = Guid.NewGuid(), identityType = Guid.NewGuid(), title = Guid.NewGuid();
        // Creates a patient linked to fixed nationality, identity type and title ids. This lets
        // the bulk rename and delete calls later reach every patient. The identity value equals
        // the code.
        async Task<Result<PatientEntity>> Create(string name, string code, string email = null) => await manager.CreateAsync(PatientEntity.Create(new CreatePatientArgs
        {
            Id = Guid.NewGuid(), UserId = Guid.NewGuid(), GivenName = name, UserName = name.ToLower(), Email = email, Code = code,
            RegionId = RegionId, RegionName = "Waer", NationalityId = nationality, NationalityName = "Syrian",
            IdentityTypeId = identityType, IdentityTypeName = "ID", IdentityTypeValue = code, TitleId = title, TitleName = "Mx"
        }));
        var ann = (await Create("Ann", "P1", "ann@lab")).Value;
        // Bob and Cid both have no email and are both created, so missing emails do not clash.
        var bob = (await Create("Bob", "P2")).Value;
        var cid = (await Create("Cid", "P3")).Value;
        Assert.Equal("Patient with Code: P1 already exists.", (await Create("Dan", "P1")).Errors.Single().Message);
        // A new code with Ann's email fails.
        Assert.True((await Create("Dan", "P4", "ann@lab")).IsFailed);
        // Reusing Ann's given name and user name fails even without an email.
        Assert.True((await Create("Ann", "P4")).IsFailed);

        Assert.Equal(bob.Id, (await manager.GetPatientByUserIdAsync(bob.UserId.Value)).Value.Id);
        // The code "p2 " is matched trimmed and case-insensitively.
        Assert.Equal(bob.Id, (await manager.GetPatientByCodeAsync("p2 ")).Value.Id);
        Assert.True((await manager.GetPatientByCodeAsync("P9")).IsFailed);

        // A patient code clash on update throws `BusinessException`.
        await Assert.ThrowsAsync<BusinessException>(() => manager.UpdateAsync(bob, new UpdatePatientArgs { Code = "P1" }));
        // The update passes region and identity type but no nationality or title. The saved row
        // below shows those two become null, so omitted lookups are cleared.
        await manager.UpdateAsync(bob, new UpdatePatientArgs { GivenName = "Robert", Height = 180, IsActive = true, RegionId = RegionId, RegionName = "Waer",
            IdentityTypeId = identityType, IdentityTypeName = "ID", IdentityTypeValue = "222" });
        var stored = Stored<PatientEntity>(bob.Id);
        Assert.Equal(("Robert", "P2", 180m, true, "222", null, null), (stored.GivenName, stored.Code, stored.Height, stored.IsActive, stored.IdentityType.IdentityTypeValue, stored.Nationality, stored.Title));
        Assert.Equal((true, false), (await manager.CheckIfCodeIsNotUnique(bob.Id, "P1"), await manager.CheckIfCodeIsNotUnique(ann.Id, "P1")));
        await manager.UpdateCodeAsync(bob, "P5");
        var userId = Guid.NewGuid();
        await manager.UpdatePatientUserAsync(bob, userId, "rob", "rob@lab");
        stored = Stored<PatientEntity>(bob.Id);
        Assert.Equal(("P5", userId, "rob", "rob@lab"), (stored.Code, stored.UserId.Value, stored.UserName, stored.Email));

        // These four calls rename a copied lookup, found by id, in every patient holding it.
        await manager.UpdatePatientAddressAsync(new UpdatePatientAdressArgs { RegionId = RegionId, RegionName = "Old Town", CityName = "Homs" });
        await manager.UpdatePatientNationalityAsync(nationality, "Syrian Arab");
        await manager.UpdatePatientIdentityTypeAsync(identityType, "National ID");
        await manager.UpdatePatientTitleAsync(title, "Dr");
        // Ann and Cid kept every lookup, so all four new names reach them.
        Assert.All(new[] { ann.Id, cid.Id }.Select(Stored<PatientEntity>), p => Assert.Equal(("Old Town", "Syrian Arab", "National ID", "Dr"),
            (p.Address.RegionName, p.Nationality.NationalityName, p.IdentityType.IdentityTypeName, p.Title.TitleName)));
        // Bob lost his nationality and title earlier, but his region and identity type are
        // renamed. He keeps his own identity value "222".
        Assert.Equal(("Old Town", "National ID", "222"), (Stored<PatientEntity>(bob.Id).Address.RegionName, Stored<PatientEntity>(bob.Id).IdentityType.IdentityTypeName, Stored<PatientEntity>(bob.Id).IdentityType.IdentityTypeValue));
        // Deleting a lookup by id sets that lookup to null on every patient and leaves the address
        // alone.
        await manager.DeletePatientNationalityAsync(nationality);
        await manager.DeletePatientIdentityTypeAsync(identityType);
        await manager.DeletePatientTitleAsync(title);
        Assert.All(new[] { ann.Id, bob.Id, cid.Id }.Select(Stored<PatientEntity>), p => Assert.Equal((null, null, null, "Old Town"), (p.Nationality, p.IdentityType, p.Title, p.Address.RegionName)));

        await manager.ToggleUserActivationAsync(ann, true);
        Assert.True(Stored<PatientEntity>(ann.Id).IsActive);
        var phone = Guid.NewGuid();
        await Assert.ThrowsAsync<UserFriendlyException>(() => manager.AddAdditionalInfoAsync(ann, new AddAdditionalInfoToPatientArgs { PatientId = ann.Id, AdditionalInfo = [Info(phone, "x1")] }));
        await manager.AddAdditionalInfoAsync(ann, new AddAdditionalInfoToPatientArgs { PatientId = ann.Id, AdditionalInfo = [Info(phone, "0999")] });
        await manager.UpdateAdditionalInfoAsync(ann.Id, new UpdateAdditionalInfoValueObjectArgs { AdditionalInfoTypeId = phone, AdditionalInfoTypeName = "Mobile" });
        await manager.UpdateLastLoginDateAsync(ann, new DateTime(2024, 5, 1));
        stored = Stored<PatientEntity>(ann.Id);
        Assert.Equal(("Mobile", "0999", new DateTime(2024, 5, 1)), (stored.AdditionalInfo.Single().AdditionalInfoTypeName, stored.AdditionalInfo.Single().AdditionalInfoValue, stored.LastLoginDate));

        var unknown = Guid.NewGuid();
        // An id with no patient makes the whole call fail with a single "not found" error.
        Assert.Equal($"Patient '{unknown}' was not found.", (await manager.DeleteManyAsync([unknown])).Errors.Single().Message);
        Assert.True((await manager.DeleteManyAsync([ann.Id, cid.Id])).IsSuccess);
        await manager.DeleteAsync(bob.Id);
        // After the bulk and single deletes, no patients remain.
        Assert.Empty(await manager.GetQueryableAsync());
        await Assert.ThrowsAsync<EntityNotFoundException>(() => manager.GetAsync(bob.Id));
    }
}
