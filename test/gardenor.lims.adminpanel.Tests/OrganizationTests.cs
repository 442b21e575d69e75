/*
 * Tests the organization and referring facility managers and two plain repositories, one for
 * announcements and one for refund reasons. NewOrganization makes every organization in one region
 * with a fixed login user name and a portal flag that is off unless set. Stored reads all rows of
 * a type through a new scope. The tests cover name uniqueness, refusal of incomplete portal login
 * data, filters, partial updates, region-wide address changes, deletion, and the guards on
 * announcement title and content.
 */
using gardenor.lims.adminpanel.Announcement;
using gardenor.lims.adminpanel.Args.Organization;
using gardenor.lims.adminpanel.Args.ReferringFacility;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Organization;
using gardenor.lims.adminpanel.ReferringFacility;
using gardenor.lims.adminpanel.RefundReason;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class OrganizationTests : AdminpanelTestBase
{
    private static readonly Guid RegionId = Guid.NewGuid();
    /// <summary>
    /// Both values are cast from plain numbers; the tests only need two different type values for
    /// the type filter.
    /// </summary>
    private static readonly OrganizationTypeEnum Lab = (OrganizationTypeEnum)1, Clinic = (OrganizationTypeEnum)2;

    private static OrganizationEntity NewOrganization(string name, OrganizationTypeEnum type, string phone, bool portal = false) =>
        OrganizationEntity.Create(new CreateOrganizationArgs
        {
            Id = Guid.NewGuid(), Name = name, Type = type, PhoneNumber = phone, AccessPortal = portal, LoginUserName = "login",
            RegionId = RegionId, RegionName = "Waer", CityName = "Homs", StateName = "Homs", CountryName = "Syria"
        });

    /// <summary>The rows as saved, read through a DbContext of their own.</summary>
    private async Task<List<T>> Stored<T>() where T : class, Volo.Abp.Domain.Entities.IEntity<Guid>
    {
        using var scope = Application.ServiceProvider.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IRepository<T, Guid>>().GetListAsync();
    }

    [Fact]
    public async Task Organizations_are_created_filtered_updated_moved_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IOrganizationManager>();
        var alpha = (await manager.CreateAsync(NewOrganization("Alpha Lab", Lab, "011"))).Value;
        var beta = (await manager.CreateAsync(NewOrganization("Beta Clinic", Clinic, "022"))).Value;
        Assert.Equal("Organization with name 'Alpha Lab' already exists.", (await manager.CreateAsync(NewOrganization("Alpha Lab", Lab, "033"))).Errors.Single().Message);
        // With portal access on, the create is refused even though a login user name is given, and
        // an update that only turns portal access on is refused with the same message.
        Assert.Equal("The portal login data is not valid.", (await manager.CreateAsync(NewOrganization("Gamma", Lab, "044", portal: true))).Errors.Single().Message);
        Assert.Equal("The portal login data is not valid.", (await manager.UpdateAsync(beta, new UpdateOrganizationArgs { AccessPortal = true })).Errors.Single().Message);

        // Maps each filter result to its ids, so the checks compare plain id lists.
        Task<List<Guid>> Filter(OrganizationCreateFilteredQueryArgs args) =>
            manager.CreateFilteredQuery(args).ContinueWith(t => t.Result.Value.Select(x => x.Id).ToList());
        Assert.Equal([alpha.Id], await Filter(new() { Name = "Alpha" }));
        Assert.Equal([beta.Id], await Filter(new() { Type = Clinic }));
        Assert.Equal([alpha.Id], await Filter(new() { PhoneNumber = "011" }));
        // Empty args do not filter, so both organizations come back.
        Assert.Equal(2, (await Filter(new())).Count);

        Assert.True((await manager.UpdateAsync(beta, new UpdateOrganizationArgs { Name = "Alpha Lab" })).IsFailed);
        // Only the name and city are set, and the stored row keeps its type, region name and
        // portal flag, so unset fields are left as they were.
        Assert.True((await manager.UpdateAsync(beta, new UpdateOrganizationArgs { Name = "Beta Center", CityName = "Hama" })).IsSuccess);
        var stored = (await Stored<OrganizationEntity>()).Single(x => x.Id == beta.Id);
        Assert.Equal(("Beta Center", Clinic, "Hama", "Waer", false), (stored.Name, stored.Type, stored.Address.CityName, stored.Address.RegionName, stored.AccessPortal));

        // The address update names no organization and is matched by region id; every organization
        // here shares RegionId, so all of them get the new names.
        await manager.UpdateOrganizationAddressAsync(new UpdateOrganizationAddressArgs { RegionId = RegionId, RegionName = "Old Town", CityName = "Homs City", StateName = "Homs", CountryName = "Syria" });
        Assert.All(await Stored<OrganizationEntity>(), x => Assert.Equal(("Old Town", "Homs City"), (x.Address.RegionName, x.Address.CityName)));

        await manager.DeleteAsync(alpha.Id);
        Assert.Equal(beta.Id, Assert.Single(await Stored<OrganizationEntity>()).Id);
        Assert.True((await manager.GetAsync(alpha.Id)).IsFailed);
        // A second delete throws a BusinessException with the id in its message and the code
        // ErrorCode:Adminpanel:414.
        var missing = await Assert.ThrowsAsync<BusinessException>(() => manager.DeleteAsync(alpha.Id));
        Assert.Equal(($"Organization '{alpha.Id}' was not found.", "ErrorCode:Adminpanel:414"), (missing.Message, missing.Code));
    }

    [Fact]
    public async Task Referring_facilities_are_created_filtered_updated_and_deleted()
    {
        using var _ = SignIn();
        var manager = GetRequiredService<IReferringFacilityManager>();
        var city = (await manager.CreateAsync(ReferringFacilityEntity.Create(Guid.NewGuid(), "City Hospital", "Main St", true))).Value;
        var rural = (await manager.CreateAsync(ReferringFacilityEntity.Create(Guid.NewGuid(), "Rural Clinic", "North Rd", false))).Value;
        // A null name is refused through the result with a message naming the field, not by an
        // exception.
        var unnamed = await manager.CreateAsync(ReferringFacilityEntity.Create(Guid.NewGuid(), null, "Main St", true));
        Assert.Equal("ReferringFacility Name: is required.", unnamed.Errors.Single().Message);

        async Task<Guid> Single(ReferringFacilityCreateFilteredQueryArgs args) => Assert.Single((await manager.CreateFilteredQuery(args)).Value).Id;
        // The name and address filters ignore case and surrounding spaces, and IsActive false
        // picks only the inactive facility.
        Assert.Equal(city.Id, await Single(new() { Name = " HOSP" }));
        Assert.Equal(rural.Id, await Single(new() { Address = "north" }));
        Assert.Equal(rural.Id, await Single(new() { IsActive = false }));

        // Only the address and the active flag are given, so the name is kept.
        await manager.UpdateAsync(city, new UpdateReferringFacilityArgs { Address = "Station Sq", IsActive = false });
        var stored = (await Stored<ReferringFacilityEntity>()).Single(x => x.Id == city.Id);
        Assert.Equal(("City Hospital", "Station Sq", false), (stored.Name, stored.Address, stored.IsActive));

        await manager.DeleteAsync(city.Id);
        Assert.Equal(rural.Id, Assert.Single(await Stored<ReferringFacilityEntity>()).Id);
    }

    [Fact]
    public async Task Announcements_and_refund_reasons_are_stored_and_a_blank_title_or_content_is_refused()
    {
        using var _ = SignIn();
        var announcements = GetRequiredService<IRepository<AnnouncementEntity, Guid>>();
        var news = await announcements.InsertAsync(new AnnouncementEntity(Guid.NewGuid(), "Hours", null, "Open at eight", null, true));
        // A title of only spaces, an empty content and a null title each throw ArgumentException,
        // whether from the constructor or from the setters.
        Assert.Throws<ArgumentException>(() => new AnnouncementEntity(Guid.NewGuid(), " ", null, "Content", null, true));
        Assert.Throws<ArgumentException>(() => news.SetContent(""));
        Assert.Throws<ArgumentException>(() => news.SetTitle(null));
        // Setting the title leaves the content as it was.
        news.SetTitle("New hours");
        await announcements.UpdateAsync(news);
        var stored = Assert.Single(await Stored<AnnouncementEntity>());
        Assert.Equal(("New hours", "Open at eight", TenantA), (stored.Title, stored.Content, stored.TenantId));

        var reasons = GetRequiredService<IRepository<RefundReasonEntity, Guid>>();
        var reason = await reasons.InsertAsync(RefundReasonEntity.Create(Guid.NewGuid(), "Wrong test"));
        // Update returns the changed entity, which is then saved through the repository.
        await reasons.UpdateAsync(RefundReasonEntity.Update(reason, "Duplicate order"));
        Assert.Equal("Duplicate order", Assert.Single(await Stored<RefundReasonEntity>()).Text);
    }
}
