/*
 * Tests the main price list manager, which creates, filters, renames, activates and deletes lists,
 * and the manager of the rows that price a service within a list. Lists and NewList cover the
 * lists, while Rows and NewRow cover the rows. Each row carries its own list and service data, so
 * rows can be made without creating the list first. PricesOf reads a list's prices ordered by
 * service name, which puts CBC before ESR in every check. The tests look at stored rows, logs and
 * published events, and at what a host user with no tenant may do.
 */
using gardenor.lims.adminpanel.Args.MainPriceList;
using gardenor.lims.adminpanel.Args.MainPriceListService;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.MainPriceList;
using gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;
using gardenor.lims.adminpanel.MainPriceList;
using gardenor.lims.adminpanel.MainPriceListService;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class MainPriceListTests : AdminpanelTestBase
{
    private IMainPriceListManager Lists => GetRequiredService<IMainPriceListManager>();
    private IMainPriceListServiceManager Rows => GetRequiredService<IMainPriceListServiceManager>();
    /// <summary>
    /// The same four ids are used across the tests: Cash and Insurance as list ids, and Cbc and Esr
    /// as service ids.
    /// </summary>
    private static readonly Guid Cash = Guid.NewGuid(), Insurance = Guid.NewGuid(), Cbc = Guid.NewGuid(), Esr = Guid.NewGuid();

    private static MainPriceListEntity NewList(string code, string name) => MainPriceListEntity.Create(new CreateMainPriceListArgs
    {
        Id = Guid.NewGuid(), Code = code, Name = name, ActiveStatus = true
    });

    /// <summary>
    /// An explicit id lets a test give two rows the same id, which the failed upload relies on.
    /// </summary>
    private static MainPriceListServiceEntity NewRow(Guid listId, Guid serviceId, string serviceName, decimal price, Guid? id = null) =>
        MainPriceListServiceEntity.Create(new CreateMainPriceListServiceArgs
        {
            Id = id ?? Guid.NewGuid(), ServicePrice = price,
            MainPriceList = new() { Id = listId, Code = "P" + listId, Name = "List", ActiveStatus = true },
            Service = new() { Id = serviceId, Code = serviceName, HISCode = "H" + serviceName, Name = serviceName, IsActive = true }
        });

    private async Task<List<decimal>> PricesOf(Guid listId) =>
        (await Rows.GetQueryableByMainPriceListIdAsync(new() { MainPriceListId = listId })).Value
        .OrderBy(x => x.Service.Name).Select(x => x.ServicePrice).ToList();

    [Fact]
    public async Task Main_price_lists_are_created_filtered_updated_with_logs_and_deleted()
    {
        using var _ = SignIn();
        var cash = (await Lists.CreateAsync(NewList("P1", "Cash"))).Value;
        var insurance = (await Lists.CreateAsync(NewList("P2", "Insurance"))).Value;
        // Code and name are checked separately, each with its own message.
        Assert.Equal("Main Price List with code 'P1' already exists.", Assert.Single((await Lists.CreateAsync(NewList("P1", "X"))).Errors).Message);
        Assert.Equal("Main Price List with name 'Cash' already exists.", Assert.Single((await Lists.CreateAsync(NewList("P3", "Cash"))).Errors).Message);

        // Spaces around the code and its case are ignored. The name filter finds a part of the
        // name in any case, and the active filter combines with it.
        Assert.Equal(cash.Id, Assert.Single((await Lists.CreateFilteredQuery(code: " p1 ")).Value).Id);
        Assert.Equal(insurance.Id, Assert.Single((await Lists.CreateFilteredQuery(name: "INS", activeStatus: true)).Value).Id);

        Assert.Equal("Main Price List with name 'Cash' already exists.", Assert.Single((await Lists.UpdateAsync(insurance, "Cash")).Errors).Message);
        // Changing both name and note writes one log per change, Edited then NoteChanged, each
        // with the log type, the creator name and the new list name.
        Assert.True((await Lists.UpdateAsync(cash, "Cash 2", "For walk-ins")).IsSuccess);
        var logs = (await Lists.GetMainPriceListLogListByMainPriceListIdAsync(cash.Id)).Value.ToList();
        Assert.Equal([MainPriceListLogActionEnum.Edited, MainPriceListLogActionEnum.NoteChanged], logs.Select(x => x.Action));
        Assert.All(logs, x => Assert.Equal((LogTypeEnum.InfoLog, "admin", "Cash 2"), (x.LogType, x.CreatorName, x.MainPriceListName)));
        // Only one updated event exists, so the refused rename to Cash published nothing.
        Assert.Equal("Cash 2", Assert.Single(Published<MainPriceListUpdatedLocalEto>()).MainPriceListName);

        Assert.Equal(cash.Id, (await Lists.GetMainPriceListByNameAsync("Cash 2")).Value.Id);
        // After the rename, the old name is no longer found and gives an error that names it.
        Assert.Equal("Main Price List 'Cash' was not found.", Assert.Single((await Lists.GetMainPriceListByNameAsync("Cash")).Errors).Message);

        await Lists.DeleteAsync(cash.Id);
        Assert.Equal(cash.Id, Assert.Single(Published<MainPriceListDeletedLocalEto>()).MainPriceListId);
        // A second delete throws a BusinessException whose message names the id and whose code is
        // ErrorCode:Adminpanel:414.
        var missing = await Assert.ThrowsAsync<BusinessException>(() => Lists.DeleteAsync(cash.Id));
        Assert.Equal(($"Main Price List '{cash.Id}' was not found.", "ErrorCode:Adminpanel:414"), (missing.Message, missing.Code));
        Assert.Equal(insurance.Id, Assert.Single(await Lists.GetQueryableAsync()).Id);

        // A host user, with no current tenant, updates and deletes a host list.
        using (ChangeTenant(null))
        {
            var host = (await Lists.CreateAsync(NewList("H1", "Host"))).Value;
            Assert.True((await Lists.UpdateAsync(host, "Host 2")).IsSuccess);
            await Lists.DeleteAsync(host.Id);
            // The last deleted event, the host list's, is expected to carry Guid.Empty as its
            // tenant id.
            Assert.Equal(Guid.Empty, Published<MainPriceListDeletedLocalEto>()[^1].TenantId);
        }
    }

    [Fact]
    public async Task Deactivating_and_activating_a_list_logs_and_publishes_the_change()
    {
        using var _ = SignIn();
        var cash = (await Lists.CreateAsync(NewList("P1", "Cash"))).Value;

        Assert.True((await Lists.DeactivateMainPriceListAsync(cash)).IsSuccess);
        // The manager leaves saving to its caller.
        await GetRequiredService<IRepository<MainPriceListEntity, Guid>>().UpdateAsync(cash);
        // Cash is the only list, so once its deactivation is saved the active filter returns
        // nothing.
        Assert.Empty((await Lists.CreateFilteredQuery(activeStatus: true)).Value);
        Assert.True((await Lists.ActivateMainPriceListAsync(cash)).IsSuccess);
        await GetRequiredService<IRepository<MainPriceListEntity, Guid>>().UpdateAsync(cash);

        Assert.Equal([MainPriceListLogActionEnum.Deactivated, MainPriceListLogActionEnum.Activated],
            (await Lists.GetMainPriceListLogListByMainPriceListIdAsync(cash.Id)).Value.Select(x => x.Action));
        // Each change publishes an event with the new active value: false for the deactivation and
        // true for the activation.
        Assert.Equal([false, true], Published<MainPriceListActiveChangedLocalEto>().Select(x => x.Active));
        Assert.True((await Lists.GetAsync(cash.Id)).Value.ActiveStatus);
    }

    [Fact]
    public async Task Services_are_added_to_lists_priced_raised_and_discounted()
    {
        using var _ = SignIn();
        var cbc = (await Rows.CreateAsync(NewRow(Cash, Cbc, "CBC", 200))).Value;
        await Rows.CreateAsync(NewRow(Cash, Esr, "ESR", 100));
        // The same service may sit in two lists. Only a second CBC row in Cash is refused, so
        // three rows were added and three added events were published.
        await Rows.CreateAsync(NewRow(Insurance, Cbc, "CBC", 300));
        Assert.Equal("Main Price List with service 'CBC' already exists.", Assert.Single((await Rows.CreateAsync(NewRow(Cash, Cbc, "CBC", 1))).Errors).Message);
        Assert.Equal(3, Published<MainPriceListServiceAddedLocalEto>().Count);

        Assert.Equal(250, (await Rows.UpdateServicePriceAsync(cbc.Id, 250)).Value.ServicePrice);
        var priceChanged = Assert.Single(Published<MainPriceListServicePriceChangedLocalEto>());
        Assert.Equal((Cbc, 250m), (priceChanged.ServiceId, priceChanged.ServicePrice));

        // Raising Cash by 10 percent turns 250 into 275 and 100 into 110. The 50 percent discount
        // then halves them to 137.5 and 55, while the Insurance list keeps its 300.
        Assert.True((await Rows.RaiseMainPriceListServicesPriceAsync(Cash, 10)).IsSuccess);
        Assert.Equal([275m, 110m], await PricesOf(Cash));
        Assert.True((await Rows.DiscountMainPriceListServicesPriceAsync(Cash, 50)).IsSuccess);
        Assert.Equal([137.5m, 55m], await PricesOf(Cash));
        Assert.Equal([300m], await PricesOf(Insurance));
        Assert.Equal(10, Assert.Single(Published<MainPriceListRaiseAppliedLocalEto>()).RaisePercentage);
        Assert.Equal(50, Assert.Single(Published<MainPriceListDiscountAppliedLocalEto>()).DiscountPercentage);

        // The action events follow the order of the calls: three adds, the price update from 200
        // to 250, the raise and the discount, with nothing for the refused add.
        var logs = Published<MainPriceListServiceActionDoneEto>();
        Assert.Equal([MainPriceListLogActionEnum.Add, MainPriceListLogActionEnum.Add, MainPriceListLogActionEnum.Add,
            MainPriceListLogActionEnum.Update, MainPriceListLogActionEnum.Raise, MainPriceListLogActionEnum.Discount], logs.Select(x => x.Action));
        Assert.Equal(("CBC", 200m, 250m), (logs[3].ServiceName, logs[3].ServiceOldPrice, logs[3].ServiceUpdatedPrice));
        Assert.Equal((10m, 50m), (logs[4].RaisePercentage, logs[5].DiscountPersentage));
    }

    [Fact]
    public async Task A_lists_services_are_replaced_updated_and_removed()
    {
        using var _ = SignIn();
        var esr = (await Rows.CreateAsync(NewRow(Cash, Esr, "ESR", 100))).Value;
        await Rows.CreateAsync(NewRow(Insurance, Cbc, "CBC", 300));

        // The upload replaces Cash's rows with the given ones, so the earlier ESR row at 100 gives
        // way to CBC at 1 and ESR at 2.
        Assert.True((await Rows.UpdateManyMainPriceServicesAsync(Cash, [NewRow(Cash, Cbc, "CBC", 1), NewRow(Cash, Esr, "ESR", 2)])).IsSuccess);
        Assert.Equal([1m, 2m], await PricesOf(Cash));
        Assert.Single(Published<MainPriceListServicesUploadedLocalEto>());
        // An upload that cannot be stored, here with one row id twice, leaves the list as it was.
        var id = Guid.NewGuid();
        Assert.True((await Rows.UpdateManyMainPriceServicesAsync(Cash, [NewRow(Cash, Cbc, "CBC", 5, id), NewRow(Cash, Esr, "ESR", 6, id)])).IsFailed);
        Assert.Equal([1m, 2m], await PricesOf(Cash));

        // Renaming the service by its id updates it on every row that holds it, here the CBC rows
        // of Cash and Insurance.
        Assert.True((await Rows.UpdateMainPriceListsServiceAsync(new() { Id = Cbc, Code = "CBC", Name = "Blood count" })).IsSuccess);
        Assert.Equal(2, (await Rows.GetQueryableAsync()).Count(x => x.Service.Name == "Blood count"));

        // The replaced row is gone, and so is getting it.
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Rows.DeleteAsync(esr.Id));
        // The ESR row now present is the one the upload created, under a new id.
        var newEsr = (await Rows.GetQueryableAsync()).Single(x => x.Service.Id == Esr);
        await Rows.DeleteAsync(newEsr.Id);
        Assert.Equal([1m], await PricesOf(Cash));

        // Removing a service takes it off every list, with a log naming the service for each.
        Assert.True((await Rows.DeleteMainPriceListsServiceAsync(Cbc)).IsSuccess);
        Assert.Empty(await Rows.GetQueryableAsync());
        // The first delete action comes from removing the ESR row. The other two are the CBC rows
        // of Cash at 1 and Insurance at 300, and they are sorted by old price before comparing.
        var removals = Published<MainPriceListServiceActionDoneEto>().Where(x => x.Action == MainPriceListLogActionEnum.Delete).ToList();
        Assert.Equal(3, removals.Count);
        Assert.All(removals.Skip(1), x => Assert.Equal("Blood count", x.ServiceName));
        Assert.Equal([(Cash, 1m), (Insurance, 300m)], removals.Skip(1).Select(x => (x.MainPriceListId, x.ServiceOldPrice)).OrderBy(x => x.ServiceOldPrice));
        // The removed-service events follow the same order: the ESR row first, then one CBC event
        // for each list.
        Assert.Equal([Esr, Cbc, Cbc], Published<MainPriceListServiceRemovedLocalEto>().Select(x => x.ServiceId));

        // A host user, with no current tenant, uploads a host list's services.
        using (ChangeTenant(null))
            Assert.True((await Rows.UpdateManyMainPriceServicesAsync(Cash, [NewRow(Cash, Cbc, "CBC", 1)])).IsSuccess);
    }
}
