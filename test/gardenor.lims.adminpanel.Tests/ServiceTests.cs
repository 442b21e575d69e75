/*
 * Tests the service manager: creation with unique codes and names, profiles built from child
 * services, lookup by code, and filtering by several fields. It also tests which services may
 * become profiles, updates that carry a child's new name into profiles, and single and batch
 * deletion with their events and error cases.
 */
using gardenor.lims.adminpanel.Args.Service;
using gardenor.lims.adminpanel.LocalEventArgs.Service;
using gardenor.lims.adminpanel.Service;
using Volo.Abp;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class ServiceTests : AdminpanelTestBase
{
    private IServiceManager Manager => GetRequiredService<IServiceManager>();

    /// <summary>
    /// Builds an active service whose HIS code is the code with an "H" prefix and which has one
    /// question. Passing children makes it a profile, with child entries that copy each child's id
    /// and name.
    /// </summary>
    private static ServiceEntity New(string code, string name, bool taxable = false, params ServiceEntity[] children) =>
        ServiceEntity.Create(new CreateServiceArgs
        {
            Id = Guid.NewGuid(), Code = code, HISCode = "H" + code, Name = name, Taxable = taxable, IsActive = true,
            IsProfile = children.Length > 0,
            Questions = [new() { QuestionId = Guid.NewGuid(), QuestionName = "Fasting?" }],
            ChildServices = children.Select(x => new ServiceChildServiceArgs { ServiceId = x.Id, ServiceName = x.Name }).ToList()
        });

    [Fact]
    public async Task Services_are_created_found_filtered_updated_and_deleted()
    {
        using var _ = SignIn();
        var cbc = (await Manager.CreateAsync(New("S1", "CBC", taxable: true))).Value;
        var esr = (await Manager.CreateAsync(New("S2", "ESR"))).Value;
        var taken = await Manager.CreateAsync(New("S1", "Other"));
        Assert.Equal("Service with code 'S1' already exists.", Assert.Single(taken.Errors).Message);

        var panel = (await Manager.CreateAsync(New("P1", "Panel", false, cbc, esr))).Value;
        Assert.Equal(["CBC", "ESR"], panel.ChildService.Select(x => x.ServiceName));
        // The lookup code " s2 " is padded and lower case, yet it still finds S2.
        Assert.Equal(esr.Id, (await Manager.GetByCodeAsync(" s2 ")).Value.Id);

        Assert.Equal(cbc.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { Taxable = true })).Value).Id);
        // false is a filter value, not a missing one.
        Assert.Equal(2, (await Manager.CreateFilteredQuery(new() { Taxable = false })).Value.Count());
        // A partial child name matches only the profile that holds such a child.
        Assert.Equal(panel.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { ChildServiceFilterName = "ES" })).Value).Id);
        // Every service built by New carries the "Fasting?" question, so this filter returns all
        // three.
        Assert.Equal(3, (await Manager.CreateFilteredQuery(new() { QuestionFilterName = "Fast" })).Value.Count());

        // A child of a profile cannot become a profile itself.
        Assert.False((await Manager.CheckIfServiceCanBeProfileAsync(cbc.Id)).Value);
        Assert.True((await Manager.CheckIfServiceCanBeProfileAsync(panel.Id)).Value);

        Assert.Equal("Service with name 'Panel' already exists.",
            Assert.Single((await Manager.UpdateAsync(esr, new() { Name = "Panel" })).Errors).Message);
        // The update passes the existing code unchanged, so it does not clash with the service's
        // own code.
        var updated = await Manager.UpdateAsync(cbc, new() { Name = "Blood count", Code = "S1" });
        Assert.True(updated.IsSuccess);
        // The profile's copy of the child's name follows, and no questions given clears them.
        Assert.Equal(["Blood count", "ESR"], (await Manager.GetAsync(panel.Id)).Value.ChildService.Select(x => x.ServiceName));
        Assert.Empty(updated.Value.Questions);
        var updatedEvent = Assert.Single(Published<ServiceUpdatedLocalEto>());
        // The update does not mention Taxable, yet the event reports true, the value set at
        // creation.
        Assert.Equal(("Blood count", "S1", true, TenantA), (updatedEvent.ServiceName, updatedEvent.ServiceCode, updatedEvent.Taxable, updatedEvent.TenantId));
        // A profile takes the children given when the update leaves its profile flag unset.
        Assert.Equal(["Blood count"], (await Manager.UpdateAsync(panel, new() { ChildServices = [new() { ServiceId = cbc.Id, ServiceName = "Blood count" }] }))
            .Value.ChildService.Select(x => x.ServiceName));

        await Manager.DeleteAsync(esr.Id);
        Assert.Equal("ESR", Assert.Single(Published<ServiceDeletedLocalEto>()).ServiceName);
        // Deleting the same id a second time throws a BusinessException carrying a not-found
        // message and code, instead of returning a failed result.
        var missing = await Assert.ThrowsAsync<BusinessException>(() => Manager.DeleteAsync(esr.Id));
        Assert.Equal(($"Service '{esr.Id}' was not found.", "ErrorCode:Adminpanel:414"), (missing.Message, missing.Code));
        Assert.Equal(2, (await Manager.GetQueryableAsync()).Count());

        // A host user, with no current tenant, updates and deletes a host service.
        using (ChangeTenant(null))
        {
            var host = (await Manager.CreateAsync(New("H1", "Host"))).Value;
            Assert.True((await Manager.UpdateAsync(host, new() { Name = "Host 2" })).IsSuccess);
            await Manager.DeleteAsync(host.Id);
            Assert.Equal(Guid.Empty, Published<ServiceDeletedLocalEto>()[^1].TenantId);
        }
    }

    [Fact]
    public async Task Deleting_many_services_deletes_those_found_with_an_event_each()
    {
        using var _ = SignIn();
        var cbc = (await Manager.CreateAsync(New("S1", "CBC"))).Value;
        var esr = (await Manager.CreateAsync(New("S2", "ESR"))).Value;
        var tsh = (await Manager.CreateAsync(New("S3", "TSH"))).Value;
        var unknown = Guid.NewGuid();

        // An empty id list fails before any lookup, and a list holding only unknown ids fails and
        // names them. Neither call publishes a delete event.
        Assert.Equal("No service IDs provided", Assert.Single((await Manager.DeleteManyAsync([])).Errors).Message);
        Assert.Equal($"Services '{unknown}' was not found.", Assert.Single((await Manager.DeleteManyAsync([unknown])).Errors).Message);
        Assert.Empty(Published<ServiceDeletedLocalEto>());

        // A mix of known and unknown ids succeeds. Each service found is deleted with its own
        // event, and the unknown id is passed over.
        Assert.True((await Manager.DeleteManyAsync([cbc.Id, unknown, tsh.Id])).IsSuccess);

        // The names are sorted before comparing, so only the set of deleted names is checked, not
        // the order of the events.
        Assert.Equal(["CBC", "TSH"], Published<ServiceDeletedLocalEto>().Select(x => x.ServiceName).Order());
        Assert.Equal(esr.Id, Assert.Single(await Manager.GetQueryableAsync()).Id);
    }
}
