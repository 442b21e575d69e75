/*
 * Tests the coverage plan service manager, which keeps each plan's service prices split between
 * insurer and patient, against a real store. Args and Row build rows with an 80/20 split and, by
 * default, the Cash price list at 10% discount and 80% coverage. The tests drive single and bulk
 * create, update and delete, price-list repricing, and copies of plan, service and price-list
 * data. Each test checks stored rows read through a new scope and events from Published, above all
 * the CoveragePlanServiceActionDoneEto log trail. Locked plans keep prices set on them, while
 * unlocked plans take theirs from the price list.
 */
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using gardenor.lims.adminpanel.CoveragePlanService;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;
using gardenor.lims.adminpanel.LocalEventArgs.CoveragePlanService;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class CoveragePlanServiceTests : AdminpanelTestBase
{
    /// <summary>
    /// Fixed ids shared by all tests: two plans, the Cash price list and two services. Args names a
    /// service CBC only for Cbc and ESR for the rest.
    /// </summary>
    private static readonly Guid Gold = Guid.NewGuid(), Silver = Guid.NewGuid(), Cash = Guid.NewGuid(), Cbc = Guid.NewGuid(), Esr = Guid.NewGuid();
    private ICoveragePlanServiceManager Manager => GetRequiredService<ICoveragePlanServiceManager>();

    /// <summary>80% coverage as given; the price list (if any) has 10% discount and 80% coverage.</summary>
    private static CreateCoveragePlanServiceArgs Args(Guid plan, Guid service, decimal price, bool locked = false, bool priceList = true) => new()
    {
        Id = Guid.NewGuid(), ServicePrice = price, InsuranceCoveragePercentage = 80, PatientPercentage = 20,
        InsuranceCoveragePrice = price * 0.8m, PatientPrice = price * 0.2m, RefundablePercentage = 100,
        CoveragePlan = new() { Id = plan, Code = "C", Name = "Plan", LockSynchronization = locked },
        Service = new() { ServiceId = service, ServiceCode = "S", ServiceHisCode = "H", ServiceName = service == Cbc ? "CBC" : "ESR" },
        MainPriceList = priceList ? new() { Id = Cash, Code = "P1", Name = "Cash", DiscountPercentage = 10, CoveragePercentage = 80 } : null
    };

    /// <summary>
    /// CreateAsync stores the price given here unchanged. A row made at 200 reads back as 200
    /// despite the list's 10% discount.
    /// </summary>
    private static CoveragePlanServiceEntity Row(Guid plan, Guid service, decimal price, bool locked = false, bool priceList = true) =>
        CoveragePlanServiceEntity.Create(Args(plan, service, price, locked, priceList));

    /// <summary>The stored rows, read afresh, by plan and service name.</summary>
    private List<CoveragePlanServiceEntity> Stored()
    {
        using var scope = Application.ServiceProvider.CreateScope();
        // Gold rows first, then by service name. Every expected list below is in Gold CBC, Gold
        // ESR, Silver order.
        return scope.ServiceProvider.GetRequiredService<ICoveragePlanServiceRepository>().GetListAsync().Result
            .OrderBy(x => x.CoveragePlan.Id == Gold ? 0 : 1).ThenBy(x => x.Service.Name).ToList();
    }

    /// <summary>
    /// Actions of the log events in publish order, used to check each operation's trail.
    /// </summary>
    private List<CoveragePlanLogActionEnum> Logged() => Published<CoveragePlanServiceActionDoneEto>().Select(x => x.Action).ToList();

    [Fact]
    public async Task A_plans_services_are_created_filtered_and_deleted_and_unknown_ones_fail()
    {
        using var _ = SignIn();
        var cbc = (await Manager.CreateAsync(Row(Gold, Cbc, 200))).Value;
        var esr = (await Manager.CreateAsync(Row(Gold, Esr, 100))).Value;
        // A second row for the same plan and service is refused as a result error, whatever its
        // price.
        Assert.Equal("Coverage Plan Service with Service already exists.", Assert.Single((await Manager.CreateAsync(Row(Gold, Cbc, 1))).Errors).Message);
        // A bulk create publishes one ManyCoveragePlanServiceCreatedEto with both ids. So only the
        // two single creates appear as CoveragePlanServiceCreatedEto.
        Assert.True((await Manager.CreateManyAsync([Row(Silver, Cbc, 300), Row(Silver, Esr, 50)], Silver)).IsSuccess);
        Assert.Equal([cbc.Id, esr.Id], Published<CoveragePlanServiceCreatedEto>().Select(x => x.CoveragePlanServiceId));
        Assert.Equal(2, Assert.Single(Published<ManyCoveragePlanServiceCreatedEto>()).CoveragePlanServiceIds.Count);
        Assert.Equal([200m, 100m, 300m, 50m], Stored().Select(x => x.ServicePrice));

        // The plan filter returns Gold's two rows; ordered by price, ESR at 100 comes before CBC
        // at 200.
        Assert.Equal([esr.Id, cbc.Id], (await Manager.CreateFilteredQuery(new() { CoveragePlanId = Gold })).Value.OrderBy(x => x.ServicePrice).Select(x => x.Id));
        // An unknown id gives a failed result here, whereas DeleteAsync on an unknown id throws.
        Assert.True((await Manager.GetAsync(Guid.NewGuid())).IsFailed);

        await Manager.DeleteAsync(cbc.Id);
        var unknown = await Assert.ThrowsAsync<BusinessException>(() => Manager.DeleteAsync(cbc.Id));
        Assert.Equal(("ErrorCode:Adminpanel:414", $"Coverage Plan Service '{cbc.Id}' was not found."), (unknown.Code, unknown.Message));
        // A list holding only the deleted id fails. A list also holding esr succeeds, and its
        // event carries both ids as given.
        Assert.True((await Manager.DeleteManyAsync(Gold, [cbc.Id])).IsFailed);
        Assert.True((await Manager.DeleteManyAsync(Gold, [esr.Id, cbc.Id])).IsSuccess);
        Assert.Equal(2, Stored().Count);
        // Removes all rows of the listed plans. Only Silver's two rows remain before this call.
        Assert.True((await Manager.DeleteCoveragePlanServicesAsync([Silver, Gold])).IsSuccess);
        Assert.Empty(Stored());

        Assert.Equal(cbc.Id, Assert.Single(Published<CoveragePlanServiceDeletedEto>()).CoveragePlanServiceId);
        Assert.Equal([esr.Id, cbc.Id], Assert.Single(Published<CoveragePlanServiceManyDeletedEto>()).CoveragePlanServiceIds);
        // Seven entries: two single adds on Gold, the bulk add on Silver, the single delete, the
        // bulk delete on Gold, then one ManyServicesRemoved per plan listed, Silver then Gold.
        // Gold is logged there even though it has no rows left. The failed bulk delete logs
        // nothing.
        Assert.Equal([CoveragePlanLogActionEnum.ServiceAdded, CoveragePlanLogActionEnum.ServiceAdded, CoveragePlanLogActionEnum.ManyServicesAdded,
            CoveragePlanLogActionEnum.ServiceRemoved, CoveragePlanLogActionEnum.ManyServicesRemoved, CoveragePlanLogActionEnum.ManyServicesRemoved,
            CoveragePlanLogActionEnum.ManyServicesRemoved], Logged());
        var logs = Published<CoveragePlanServiceActionDoneEto>();
        // Index 3 is the single delete: a System log naming the service CBC and the creator admin.
        Assert.Equal((Gold, "CBC", LogTypeEnum.System, "admin"), (logs[3].CoveragePlanId, logs[3].ServiceName, logs[3].LogType, logs[3].CreatorName));
        Assert.Equal([Gold, Gold, Silver, Gold, Gold, Silver, Gold], logs.Select(x => x.CoveragePlanId));
    }

    [Fact]
    public async Task An_update_sets_prices_on_locked_plans_only_and_logs_each_changed_value()
    {
        using var _ = SignIn();
        // Three cases: a locked plan without a price list, a locked plan with one, and an unlocked
        // plan.
        var locked = (await Manager.CreateAsync(Row(Gold, Cbc, 200, locked: true, priceList: false))).Value;
        var listed = (await Manager.CreateAsync(Row(Gold, Esr, 100, locked: true))).Value;
        var unlocked = (await Manager.CreateAsync(Row(Silver, Cbc, 200))).Value;
        UpdateCoveragePlanServiceArgs Update() => new()
        {
            ServicePrice = 300, InsuranceCoveragePercentage = 50, PatientPercentage = 50, InsuranceCoveragePrice = 150, PatientPrice = 150,
            Taxable = true, RefundablePercentage = 100
        };

        foreach (var row in new[] { locked, listed, unlocked })
            Assert.True((await Manager.UpdateAsync(row, Update())).IsSuccess);

        // The locked row without a list takes every value: 300, 150, 50%. The locked row with a
        // list keeps its price of 100 but takes the split. The unlocked row keeps 200, 160 and
        // 20%, and only Taxable changes. PriceEditedManually is set on the two locked rows.
        Assert.Equal([(300m, 150m, 50m, true, true), (100m, 150m, 50m, true, true), (200m, 160m, 20m, true, false)],
            Stored().Select(x => (x.ServicePrice, x.InsuranceCoveragePrice, x.PatientPercentage, x.Taxable, x.PriceEditedManually)));
        // Only the Manual logs written by the updates are kept.
        var logs = Published<CoveragePlanServiceActionDoneEto>().Where(x => x.LogType == LogTypeEnum.Manual).ToList();
        Assert.Equal([CoveragePlanLogActionEnum.ServicePriceUpdated, CoveragePlanLogActionEnum.ServiceInsuranceCoveragePriceUpdated,
            CoveragePlanLogActionEnum.ServicePatientPriceUpdated, CoveragePlanLogActionEnum.ServiceInsuranceCoveragePercentageUpdated,
            CoveragePlanLogActionEnum.ServicePatientPercentageUpdated, CoveragePlanLogActionEnum.ServiceTaxableUpdated], logs.Take(6).Select(x => x.Action));
        // Prices are logged as text with five decimals, e.g. 200 as '200.00000'.
        Assert.Equal(("ServicePrice", "200.00000", "300.00000"), (logs[0].ChangedValue, logs[0].OldValue, logs[0].UpdatedValue));
        // Percentages are logged with a % sign, and the log names the service.
        Assert.Equal(("80%", "50%", "CBC"), (logs[3].OldValue, logs[3].UpdatedValue, logs[3].ServiceName));
        // The locked row with a price list logs five changes: all but the price.
        Assert.Equal(5, logs.Skip(6).Count(x => x.CoveragePlanId == Gold));
        // The unlocked row logs only its Taxable change.
        Assert.Equal(CoveragePlanLogActionEnum.ServiceTaxableUpdated, Assert.Single(logs, x => x.CoveragePlanId == Silver).Action);
        Assert.Equal([locked.Id, listed.Id, unlocked.Id], Published<CoveragePlanServiceUpdatedEto>().Select(x => x.CoveragePlanServiceId));

        // A host user, with no current tenant, updates a host plan's service.
        using (ChangeTenant(null))
            Assert.True((await Manager.UpdateAsync((await Manager.CreateAsync(Row(Gold, Cbc, 1, locked: true))).Value, Update())).IsSuccess);
    }

    [Fact]
    public async Task Price_list_services_are_added_raised_discounted_repriced_and_removed_on_unlocked_plans()
    {
        using var _ = SignIn();
        await Manager.CreateAsync(Row(Gold, Esr, 100));
        await Manager.CreateAsync(Row(Silver, Cbc, 200, locked: true));
        // Only Gold's CBC is new, unlocked and on a price list.
        Assert.True((await Manager.AddPriceListServiceAsync([Args(Gold, Cbc, 200), Args(Gold, Esr, 999), Args(Silver, Esr, 100, locked: true),
            Args(Silver, Esr, 100, priceList: false)])).IsSuccess);
        (decimal, decimal, decimal, decimal)[] Prices() => Stored().Select(x => (x.ServicePrice, x.InsuranceCoveragePrice, x.PatientPrice, x.PatientPercentage)).ToArray();
        // Gold CBC is added at 200 less the list's 10%, giving 180, split 80/20 into 144 and 36.
        // Gold ESR keeps 100 from its create, since the 999 row duplicates it. Silver CBC stays at
        // 200.
        Assert.Equal([(180m, 144m, 36m, 20m), (100m, 80m, 20m, 20m), (200m, 160m, 40m, 20m)], Prices());

        // Unlocked rows on Cash rise 10%: 180 becomes 198 (158.4/39.6) and 100 becomes 110
        // (88/22). Locked Silver is untouched.
        Assert.True((await Manager.RaiseMainPriceListServicesPriceAsync(Cash, 10)).IsSuccess);
        Assert.Equal([(198m, 158.4m, 39.6m, 20m), (110m, 88m, 22m, 20m), (200m, 160m, 40m, 20m)], Prices());
        // A 50% discount halves them: 198 becomes 99 and 110 becomes 55, each split 80/20 again.
        Assert.True((await Manager.DiscountMainPriceListServicesPriceAsync(Cash, 50)).IsSuccess);
        Assert.Equal([(99m, 79.2m, 19.8m, 20m), (55m, 44m, 11m, 20m), (200m, 160m, 40m, 20m)], Prices());
        // The first two entries come from the creates, so adding price-list services logs nothing.
        // Each reprice logs once.
        Assert.Equal([CoveragePlanLogActionEnum.ManyServicesPriceUpdated, CoveragePlanLogActionEnum.ManyServicesPriceUpdated], Logged().Skip(2));
        Assert.All(Published<CoveragePlanServiceActionDoneEto>().Skip(2), x => Assert.Equal(Gold, x.CoveragePlanId));

        // A new list price is discounted by the plan's 10% and split 80/20.
        Assert.True((await Manager.UpdateCoveragePlanPriceListServicePriceAsync(Cash, Cbc, 300)).IsSuccess);
        // 300 less 10% is 270, split 216/54. Only Gold's CBC row is on Cash, for Cbc and unlocked,
        // so the other rows keep their prices.
        Assert.Equal([(270m, 216m, 54m, 20m), (55m, 44m, 11m, 20m), (200m, 160m, 40m, 20m)], Prices());

        Assert.True((await Manager.DeleteCoveragePlanPriceListServiceAsync(Cash, Cbc)).IsSuccess);
        // Both CBC rows go, the locked Silver one included, leaving only ESR.
        Assert.Equal([Esr], Stored().Select(x => x.Service.Id));
    }

    [Fact]
    public async Task Copies_of_the_price_list_plan_and_service_follow_their_source()
    {
        using var _ = SignIn();
        await Manager.CreateAsync(Row(Gold, Cbc, 200));
        await Manager.CreateAsync(Row(Silver, Esr, 100));

        // Every row on Cash takes the new code and name, while its discount and coverage stay 10
        // and 80.
        await Manager.UpdateCoveragePlanPriceListAsync(Cash, "P9", "Cash 2026");
        // Only Gold's rows take the new plan name and lock flag.
        await Manager.UpdateCoveragePlanValueObjectAsync(new() { Id = Gold, Code = "C9", Name = "Gold 2", LockSynchronization = true });
        // Every Cbc row takes the service data; HISCode is read from ServiceHisCode.
        await Manager.CoveragePlanServicesUpdateDataAsync(new() { ServiceId = Cbc, ServiceCode = "S9", ServiceHisCode = "H9", ServiceName = "Blood count", IsActive = true });

        var stored = Stored();
        Assert.All(stored, x => Assert.Equal(("P9", "Cash 2026", 10m, 80m), (x.MainPriceList.Code, x.MainPriceList.Name, x.MainPriceList.DiscountPercentage, x.MainPriceList.CoveragePercentage)));
        Assert.Equal([("Gold 2", true, "Blood count", "H9"), ("Plan", false, "ESR", "H")],
            stored.Select(x => (x.CoveragePlan.Name, x.CoveragePlan.LockSynchronization, x.Service.Name, x.Service.HISCode)));
    }

    [Fact]
    public async Task Bulk_jobs_insert_update_upsert_delete_and_replace_a_plans_services()
    {
        using var _ = SignIn();
        // Each bulk call also takes the ids of the plans it touches.
        Assert.True((await Manager.BulkInsertAsync([Row(Gold, Cbc, 200), Row(Silver, Cbc, 100)], [Gold, Silver])).IsSuccess);
        // Read tracked from the manager's queryable and changed in place before the bulk update.
        var gold = (await Manager.GetQueryableAsync()).Single(x => x.CoveragePlan.Id == Gold);
        gold.SetServicePrice(250);
        Assert.True((await Manager.BulkUpdateAsync([gold], [Gold])).IsSuccess);

        // A copy read untracked updates its stored row; a new row is inserted.
        var silver = (await Manager.GetQueryableAsync()).AsNoTracking().Single(x => x.CoveragePlan.Id == Silver);
        silver.SetServicePrice(120);
        Assert.True((await Manager.BulkInsertOrUpdateAsync([silver, Row(Gold, Esr, 50)], [Gold])).IsSuccess);
        // Gold CBC at 250 and the new Gold ESR at 50, then Silver CBC at 120 from the untracked
        // copy.
        Assert.Equal([250m, 50m, 120m], Stored().Select(x => x.ServicePrice));

        // Removes Silver's only row.
        await Manager.BulkDeleteAsync((await Manager.GetQueryableAsync()).Where(x => x.CoveragePlan.Id == Silver).ToList(), [Silver]);
        // An Insert replace with an empty list succeeds and leaves Gold's two rows in place.
        Assert.True((await Manager.UpdateManyCoveragePlanServicesAsync(Gold, [], CoveragePlanServiceAction.Insert)).IsSuccess);
        Assert.Equal(2, Stored().Count);
        // With InsertOrUpdate, the given list becomes Gold's complete set: CBC and the old ESR go,
        // and one ESR at 2 remains.
        Assert.True((await Manager.UpdateManyCoveragePlanServicesAsync(Gold, [Row(Gold, Esr, 2)], CoveragePlanServiceAction.InsertOrUpdate)).IsSuccess);
        Assert.Equal([(Esr, 2m)], Stored().Select(x => (x.Service.Id, x.ServicePrice)));

        // Seven entries in call order, ending with the replace's ManyServicesChanged.
        Assert.Equal([CoveragePlanLogActionEnum.ManyServicesAdded, CoveragePlanLogActionEnum.ManyServicesAdded, CoveragePlanLogActionEnum.ManyServicesPriceUpdated,
            CoveragePlanLogActionEnum.ManyServicesAdded, CoveragePlanLogActionEnum.ManyServicesPriceUpdated, CoveragePlanLogActionEnum.ManyServicesRemoved,
            CoveragePlanLogActionEnum.ManyServicesChanged], Logged());

        // The replace-all takes the plan's own rows back, changed, as its complete set.
        var esr = (await Manager.GetQueryableAsync()).Single(x => x.CoveragePlan.Id == Gold);
        esr.SetServicePrice(3);
        Assert.True((await Manager.UpdateManyCoveragePlanServicesAsync(Gold, [esr], CoveragePlanServiceAction.Update)).IsSuccess);
        Assert.Equal([(Esr, 3m)], Stored().Select(x => (x.Service.Id, x.ServicePrice)));

        // A replace that cannot be stored, here with one row id twice, leaves the plan as it was.
        var twice = Args(Gold, Esr, 5);
        Assert.True((await Manager.UpdateManyCoveragePlanServicesAsync(Gold, [CoveragePlanServiceEntity.Create(twice), CoveragePlanServiceEntity.Create(twice)], CoveragePlanServiceAction.Insert)).IsFailed);
        Assert.Equal([(Esr, 3m)], Stored().Select(x => (x.Service.Id, x.ServicePrice)));

        // A host user, with no current tenant, replaces a host plan's services.
        using (ChangeTenant(null))
            Assert.True((await Manager.UpdateManyCoveragePlanServicesAsync(Gold, [Row(Gold, Cbc, 6)], CoveragePlanServiceAction.Insert)).IsSuccess);
    }
}
