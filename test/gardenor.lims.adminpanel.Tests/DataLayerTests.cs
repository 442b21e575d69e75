/*
 * Checks behaviour shared by every entity through the specialty manager. Rows are kept apart per
 * tenant, including the name-uniqueness check. Deletion hides a row from queries and lookups while
 * flagging the entity. Create and update fill the creator, modifier and version fields. Each block
 * switches tenant or user through `SignIn`, and the blocks must run in the order shown.
 */
using gardenor.lims.adminpanel.Specialty;
using Volo.Abp.Domain.Entities;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class DataLayerTests : AdminpanelTestBase
{
    private ISpecialtyManager Manager => GetRequiredService<ISpecialtyManager>();

    [Fact]
    public async Task Rows_of_one_tenant_are_not_seen_under_another()
    {
        // The first sign-in creates the row under `TenantA`, which the later blocks depend on.
        using (SignIn(TenantA))
        {
            Assert.True((await Manager.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Cardiology"))).IsSuccess);
        }
        using (SignIn(TenantB))
        {
            // `TenantB` sees none of `TenantA`'s rows.
            Assert.Empty((await Manager.CreateFilteredQuery()).Value);
            // The name check runs inside the tenant too, so the same name is free here.
            Assert.True((await Manager.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Cardiology"))).IsSuccess);
        }
        using (SignIn(TenantA))
        {
            // Back in `TenantA`, only its own row is visible, and it carries `TenantA` as its
            // `TenantId` even though `TenantB` also stored a "Cardiology".
            var rows = (await Manager.CreateFilteredQuery()).Value.ToList();
            Assert.Equal(TenantA, Assert.Single(rows).TenantId);
        }
    }

    [Fact]
    public async Task A_deleted_row_is_gone_and_getting_it_throws()
    {
        using var _ = SignIn();
        var entity = (await Manager.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Neurology"))).Value;

        // After this delete, queries skip the row and `GetAsync` throws `EntityNotFoundException`.
        // The entity object itself is flagged with `IsDeleted` and a `DeletionTime`.
        await Manager.DeleteAsync(entity.Id);

        Assert.Empty(await Manager.GetQueryableAsync());
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Manager.GetAsync(entity.Id));
        Assert.True(entity.IsDeleted);
        Assert.NotNull(entity.DeletionTime);
    }

    [Fact]
    public async Task Writes_set_the_audit_fields_and_count_the_version_up()
    {
        using var _ = SignIn();
        // Creation sets `CreatorId` to the signed-in `UserId`, sets a non-default `CreationTime`
        // and starts `EntityVersion` at 0.
        var entity = (await Manager.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), "Oncology"))).Value;
        Assert.Equal(UserId, entity.CreatorId);
        Assert.NotEqual(default, entity.CreationTime);
        Assert.Equal(0, entity.EntityVersion);

        // One update raises `EntityVersion` from 0 to 1 and sets `LastModifierId` to the same
        // user. The re-read confirms the new name was saved.
        await Manager.UpdateAsync(entity, "Clinical Oncology");

        Assert.Equal(1, entity.EntityVersion);
        Assert.Equal(UserId, entity.LastModifierId);
        Assert.Equal("Clinical Oncology", (await Manager.GetAsync(entity.Id)).Value.Name);
    }
}
