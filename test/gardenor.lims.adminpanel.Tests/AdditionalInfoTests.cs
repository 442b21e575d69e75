/*
 * Each test signs in as the base class's user in TenantA, builds type or value entities through
 * their Create factories, passes them to the type manager or the value manager taken from the
 * container, and checks what comes back: the result's Value, IsSuccess or error message, the
 * stored rows, and the events the base class has recorded. Each test runs on its own database, so
 * no test sees another's rows.
 */
using gardenor.lims.adminpanel.AdditionalInfo;
using gardenor.lims.adminpanel.AdditionalInfoType;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.AdditionalInfoType;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.AdditionalInfo;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class AdditionalInfoTests : AdminpanelTestBase
{
    private static readonly ObligatorinessEnum Optional = (ObligatorinessEnum)1, Required = (ObligatorinessEnum)2;

    private IAdditionalInfoTypeManager Types => GetRequiredService<IAdditionalInfoTypeManager>();
    private IAdditionalInfoManager Values => GetRequiredService<IAdditionalInfoManager>();

    /// <summary>
    /// Every type gets the same digits-only regex; an obligatoriness that is not passed stays at
    /// the enum's default value.
    /// </summary>
    private static AdditionalInfoTypeEntity NewType(string name, ObligatorinessEnum user = default, ObligatorinessEnum patient = default) =>
        AdditionalInfoTypeEntity.Create(new CreateAdditionalInfoTypeArgs
        {
            Id = Guid.NewGuid(), Name = name, ValidationRegex = "^[0-9]+$",
            UserObligatoriness = user, PatientObligatoriness = patient
        });

    /// <summary>
    /// Every value starts with type name "Mobile", the digits-only regex and Optional, so the
    /// update tests can tell which of these were overwritten and which were kept.
    /// </summary>
    private static AdditionalInfoEntity NewValue(string value, string entityType, Guid entityId, Guid typeId) =>
        AdditionalInfoEntity.Create(new CreateAdditionalInfoArgs
        {
            Id = Guid.NewGuid(), AdditionalInfoValue = value, EntityType = entityType, EntityTypeId = entityId,
            AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "Mobile", ValidationRegex = "^[0-9]+$",
            Obligatoriness = Optional
        });

    /// <summary>
    /// Names are sorted so the assertions do not depend on the order of the query. Value is read
    /// without checking IsSuccess.
    /// </summary>
    private async Task<List<string>> Filtered(string entityType) =>
        (await Types.CreateFilteredQuery(new AdditionalInfoTypeCreateFilteredQueryArgs { EntityType = entityType }))
        .Value.Select(x => x.Name).OrderBy(x => x).ToList();

    [Fact]
    public async Task Types_are_created_filtered_updated_and_deleted()
    {
        using var _ = SignIn();
        // Mobile sets only a user obligatoriness and Email only a patient one. That is why "U"
        // lists Mobile alone, "P" lists Email alone, and a null entity type lists both.
        var mobile = (await Types.CreateAsync(NewType("Mobile", user: Required))).Value;
        Assert.True((await Types.CreateAsync(NewType("Email", patient: Optional))).IsSuccess);

        // A duplicate name comes back as a failed result with one error, not as an exception.
        var taken = await Types.CreateAsync(NewType("Mobile"));
        Assert.Equal("AdditionalInfoType with name 'Mobile' already exists.", taken.Errors.Single().Message);

        Assert.Equal(["Mobile"], await Filtered("U"));
        Assert.Equal(["Email"], await Filtered("P"));
        Assert.Equal(["Email", "Mobile"], await Filtered(null));

        // The args give only a name and a patient obligatoriness. The stored regex and user
        // obligatoriness must still be the old ones, so fields left unset keep their values.
        var updated = await Types.UpdateAsync(mobile, new UpdateAdditionalInfoTypeArgs { Name = "Cell", PatientObligatoriness = Required });
        Assert.True(updated.IsSuccess);
        var stored = (await Types.GetAsync(mobile.Id)).Value;
        Assert.Equal(("Cell", "^[0-9]+$", Required, Required), (stored.Name, stored.ValidationRegex, stored.UserObligatoriness, stored.PatientObligatoriness));

        await Types.DeleteAsync(mobile.Id);
        Assert.Equal(["Email"], await Filtered(null));
        // A deleted type makes GetAsync throw, rather than return a failed result.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Types.GetAsync(mobile.Id));
    }

    [Fact]
    public async Task A_type_cannot_be_renamed_to_a_taken_name_but_may_keep_its_own()
    {
        using var _ = SignIn();
        var mobile = (await Types.CreateAsync(NewType("Mobile"))).Value;
        await Types.CreateAsync(NewType("Email"));

        // The rename is refused. The entity passed in keeps both its old name and its old regex,
        // so none of the args was applied to it.
        var taken = await Types.UpdateAsync(mobile, new UpdateAdditionalInfoTypeArgs { Name = "Email", ValidationRegex = ".*" });
        Assert.Equal("AdditionalInfoType with name 'Email' already exists.", taken.Errors.Single().Message);
        Assert.Equal(("Mobile", "^[0-9]+$"), (mobile.Name, mobile.ValidationRegex));

        // Keeping its own name is not counted as a clash with itself.
        Assert.True((await Types.UpdateAsync(mobile, new UpdateAdditionalInfoTypeArgs { Name = "Mobile", ValidationRegex = ".*" })).IsSuccess);
        Assert.Equal(".*", (await Types.GetAsync(mobile.Id)).Value.ValidationRegex);
    }

    [Fact]
    public async Task An_unknown_entity_code_lists_the_types_whose_user_obligatoriness_is_3()
    {
        using var _ = SignIn();
        await Types.CreateAsync(NewType("Mobile", user: (ObligatorinessEnum)3));
        await Types.CreateAsync(NewType("Email", user: Optional));

        // "X" is not "U" or "P"; per this test, it lists only the type whose user obligatoriness
        // is 3. A blank code lists every type.
        Assert.Equal(["Mobile"], await Filtered("X"));
        Assert.Equal(["Email", "Mobile"], await Filtered(" "));
    }

    [Fact]
    public async Task Values_are_created_filtered_updated_and_deleted()
    {
        using var _ = SignIn();
        Guid typeId = Guid.NewGuid(), patientId = Guid.NewGuid(), branchId = Guid.NewGuid();
        // Both values belong to the same type but to different owners.
        var patientValue = (await Values.CreateAsync(NewValue("0123", "P", patientId, typeId))).Value;
        var branchValue = (await Values.CreateAsync(NewValue("0456", "B", branchId, typeId))).Value;

        // The clash is on the value text alone. Another owner, type and entity type do not make
        // "0123" allowed again.
        var taken = await Values.CreateAsync(NewValue("0123", "B", branchId, Guid.NewGuid()));
        Assert.Equal("AdditionalInfo with value '0123' already exists.", taken.Errors.Single().Message);

        Assert.Equal(patientValue.Id, Assert.Single((await Values.CreateFilteredQueryAsync(patientId)).Value).Id);
        Assert.Equal(2, (await Values.CreateFilteredQueryAsync(null)).Value.Count());

        // The owner is a "P" entity, so its obligatoriness must become PatientObligatoriness
        // (Required) and BranchObligatoriness is not used. The args give no regex, so the stored
        // one is kept.
        var args = new UpdateAdditionalInfoArgs { AdditionalInfoTypeName = "Phone", PatientObligatoriness = Required, BranchObligatoriness = Optional };
        Assert.True((await Values.UpdateAsync(patientValue, args)).IsSuccess);

        var stored = (await Values.GetAsync(patientValue.Id)).Value.AdditionalInfoType;
        Assert.Equal(("Phone", "^[0-9]+$", Required), (stored.AdditionalInfoTypeName, stored.ValidationRegex, stored.Obligatoriness));
        // Exactly one event is expected for this single update. It carries the tenant and the user
        // from SignIn.
        var e = Assert.Single(Published<AdditionalInfoUpdatedLocalEto>());
        Assert.Equal((TenantA, patientId, typeId, "P", "Phone", "^[0-9]+$", Required, UserId),
            (e.TenantId, e.EntityId, e.AdditionalInfoTypeId, e.EntityType, e.Name, e.ValidationRegex, e.Obligatoriness, e.CurrentUser.Id.Value));

        await Values.DeleteManyAsync([patientValue]);
        Assert.Equal(branchValue.Id, Assert.Single(await Values.GetQueryableAsync()).Id);
    }

    [Fact]
    public async Task Updating_the_values_of_a_type_takes_each_owners_obligatoriness()
    {
        using var _ = SignIn();
        Guid typeId = Guid.NewGuid(), otherTypeId = Guid.NewGuid();
        await Values.CreateManyAsync([
            NewValue("1", "U", Guid.NewGuid(), typeId), NewValue("2", "I", Guid.NewGuid(), typeId),
            NewValue("3", "Z", Guid.NewGuid(), typeId), NewValue("4", "U", Guid.NewGuid(), otherTypeId)]);

        var args = new UpdateAdditionalInfoArgs { AdditionalInfoTypeName = "Phone", ValidationRegex = ".*", UserObligatoriness = Required };
        Assert.True((await Values.UpdateManyAsync(typeId, args)).IsSuccess);

        var rows = (await Values.GetListByAdditionalInfoTypeIdAsync(typeId)).Value.ToList()
            .ToDictionary(x => x.AdditionalInfoValue, x => x.AdditionalInfoType);
        Assert.Equal(3, rows.Count);
        Assert.All(rows.Values, x => Assert.Equal(("Phone", ".*"), (x.AdditionalInfoTypeName, x.ValidationRegex)));
        Assert.Equal([Required, ObligatorinessEnum.None, Optional], new[] { "1", "2", "3" }.Select(v => rows[v].Obligatoriness));

        var other = Assert.Single((await Values.GetListByAdditionalInfoTypeIdAsync(otherTypeId)).Value).AdditionalInfoType;
        Assert.Equal(("Mobile", Optional), (other.AdditionalInfoTypeName, other.Obligatoriness));
        // The bulk update publishes no AdditionalInfoUpdatedLocalEto, unlike the single update
        // above.
        Assert.Empty(Published<AdditionalInfoUpdatedLocalEto>());
    }
}
