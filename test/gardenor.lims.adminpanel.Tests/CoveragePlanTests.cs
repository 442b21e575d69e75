/*
 * Tests the coverage plan manager against a real store. The Create helper makes plans with Axa as
 * provider, Pound as currency, and the Cash price list as both parent and complementary plan.
 * Stored reads each plan back through a new scope. The tests cover code and name uniqueness, the
 * change log each plan keeps, and copies of price list, currency, provider, linked form and branch
 * data that follow their source. They also cover filtering, activation and deletion, checking
 * published events alongside. Some manager calls change entities without saving, so those tests
 * save through the repository.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.CoveragePlan;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using gardenor.lims.adminpanel.CoveragePlan;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class CoveragePlanTests : AdminpanelTestBase
{
    /// <summary>
    /// Default provider, currency and price list ids; the copy-update calls find plans by these.
    /// </summary>
    private static readonly Guid Axa = Guid.NewGuid();
    private static readonly Guid Pound = Guid.NewGuid();
    private static readonly Guid Cash = Guid.NewGuid();
    private ICoveragePlanManager Manager => GetRequiredService<ICoveragePlanManager>();

    /// <summary>
    /// Parent and complementary plans are both built here and differ only in coverage.
    /// </summary>
    private static CreateCoveragePlanPriceListValueObjectArgs PriceList(Guid id, decimal coverage) =>
        new() { PriceListId = id, PriceListCode = "P1", PriceListName = "Cash", CoveragePercentage = coverage };

    /// <summary>
    /// Returns the raw result so tests can read Errors on a taken code or name. A provider id other
    /// than Axa makes a plan that the provider-keyed calls must skip.
    /// </summary>
    private async Task<Result<CoveragePlanEntity>> Create(string code, string name, Guid? provider = null, bool overriden = false) =>
        await Manager.CreateAsync(CoveragePlanEntity.Create(new CreateCoveragePlanArgs
        {
            Id = Guid.NewGuid(), Code = code, Name = name, Active = true, LinkedRequirementsFormOverriden = overriden,
            Currency = new(Pound, "Pound", "EGP"), Provider = new(provider ?? Axa, "Axa", "I1"),
            ParentCoveragePlan = PriceList(Cash, 10), ComplementaryCoveragePlan = PriceList(Cash, 5)
        }));

    private CoveragePlanEntity Stored(Guid id)
    {
        // A new scope so the read, including CoveragePlanLogs, shows what was saved.
        using var scope = Application.ServiceProvider.CreateScope();
        return scope.ServiceProvider.GetRequiredService<ICoveragePlanRepository>().GetAsync(id).Result;
    }

    [Fact]
    public async Task Plans_are_created_and_looked_up_and_a_taken_code_or_name_fails()
    {
        using var _ = SignIn();
        var gold = (await Create("C1", "Gold")).Value;
        var silver = (await Create("C2", "Silver")).Value;
        // Code and name are each checked: C1 clashes by code and Gold by name, each giving one
        // error.
        Assert.Equal("Coverage Plan with code 'C1' already exists.", Assert.Single((await Create("C1", "Bronze")).Errors).Message);
        Assert.Equal("Coverage Plan with name 'Gold' already exists.", Assert.Single((await Create("C3", "Gold")).Errors).Message);

        var stored = Stored(silver.Id);
        Assert.Equal(("EGP", "Axa", 10m, 5m), (stored.Currency.CurrencyCode, stored.InsuranceProvider.InsuranceProviderName,
            stored.ParentCoveragePlan.CoveragePercentage, stored.ComplementaryCoveragePlan.CoveragePercentage));
        // Creating a plan writes exactly one Created log entry.
        Assert.Equal(CoveragePlanLogActionEnum.Created, Assert.Single(stored.CoveragePlanLogs).Action);
        Assert.Equal([(TenantA, gold.Id), (TenantA, silver.Id)], Published<CoveragePlanCreatedEto>().Select(e => (e.TenantId, e.CoveragePlanId)));

        Assert.Equal(silver.Id, (await Manager.GetByNameAsync("Silver")).Value.Id);
        // The name lookup is case-sensitive: 'silver' does not find Silver, and the error quotes
        // the name as given.
        Assert.Equal("Coverage Plan 'silver' was not found.", Assert.Single((await Manager.GetByNameAsync("silver")).Errors).Message);
    }

    [Fact]
    public async Task An_update_logs_its_changes_and_a_taken_name_fails()
    {
        using var _ = SignIn();
        var gold = (await Create("C1", "Gold")).Value;
        await Create("C2", "Silver");
        // Renaming onto another plan's name fails as a result.
        Assert.True((await Manager.UpdateAsync(gold, new UpdateCoveragePlanArgs { Name = "Silver" })).IsFailed);

        var dollar = Guid.NewGuid();
        // Every field is set, but only name, currency and parent coverage differ from the created
        // values. So only those three are logged beside Created.
        Assert.True((await Manager.UpdateAsync(gold, new UpdateCoveragePlanArgs
        {
            Code = "C1", Name = "Gold Plus", Active = true, IsDefault = false, NotificationSkipped = false, LockSynchronization = false,
            MaximumServicesNumber = 0, MaximumRequestLimitPerPatient = 0, MaximumCoverageLimitPerRequest = 0, MaximumCoverageLimitPatientPerMonth = 0,
            MaximumCoverageLimitPatientPerYear = 0, Currency = new(dollar, "Dollar", "USD"), ParentCoveragePlan = PriceList(Cash, 20), ComplementaryCoveragePlan = PriceList(Cash, 5)
        })).IsSuccess);

        var stored = Stored(gold.Id);
        Assert.Equal(("Gold Plus", "USD", 20m), (stored.Name, stored.Currency.CurrencyCode, stored.ParentCoveragePlan.CoveragePercentage));
        // Sorted by enum value, so index 2 is the currency change and index 3 the parent coverage
        // change.
        var logs = (await Manager.GetCoveragePlanLogListByCoveragePlanIdAsync(gold.Id)).Value.OrderBy(x => x.Action).ToList();
        Assert.Equal([CoveragePlanLogActionEnum.Created, CoveragePlanLogActionEnum.NameChanged, CoveragePlanLogActionEnum.CurrencyChanged,
            CoveragePlanLogActionEnum.ParentCoveragePlanCoveragePercChanged], logs.Select(x => x.Action));
        // Currency changes log the old and new currency ids, not their codes.
        Assert.Equal((Pound.ToString(), dollar.ToString()), (logs[2].OldValue, logs[2].UpdatedValue));
        Assert.Equal(("10%", "20%"), (logs[3].OldValue, logs[3].UpdatedValue));
        Assert.Equal(gold.Id, Assert.Single(Published<CoveragePlanUpdatedEto>()).CoveragePlanId);

        // Fields left null, Active among them, keep their values and log nothing.
        Assert.True((await Manager.UpdateAsync(gold, new UpdateCoveragePlanArgs { Name = "Gold Max", ParentCoveragePlan = PriceList(Cash, 20), ComplementaryCoveragePlan = PriceList(Cash, 5) })).IsSuccess);
        // Exactly one more NameChanged joins the stored logs. Order on both sides ignores storage
        // order.
        Assert.Equal(logs.Select(x => x.Action).Append(CoveragePlanLogActionEnum.NameChanged).Order(), Stored(gold.Id).CoveragePlanLogs.Select(x => x.Action).Order());
    }

    [Fact]
    public async Task Copies_of_price_lists_currency_provider_form_and_branches_follow_their_source()
    {
        using var _ = SignIn();
        var gold = (await Create("C1", "Gold")).Value;
        // A plan marked overridden keeps its own linked form when the provider's form is set.
        var own = (await Create("C2", "Own Form", overriden: true)).Value;
        // A plan under another provider, left alone by the Axa-keyed updates.
        var other = (await Create("C3", "Other", Guid.NewGuid())).Value;

        // Both the parent and complementary copies of Cash take the new code and name, while
        // coverage stays 10%.
        await Manager.UpdateCoveragePlanPriceListsAsync(Cash, "P9", "Cash 2026");
        // Arguments are code then name, read back as CurrencyCode GBP.
        await Manager.UpdateCoveragePlanCurrencyAsync(Pound, "GBP", "Pound");
        await Manager.UpdateCoveragePlanInsuranceProviderAsync(Axa, "I1", "Axa Health");
        var form = Guid.NewGuid();
        // Sets the form on Axa's plans, skipping the overridden one.
        await Manager.UpdateCoveragePlanLinkedRequirementsFormAsync(Axa, form, "Referral");
        var stored = Stored(gold.Id);
        Assert.Equal(("P9", "Cash 2026", 10m, "Cash 2026", "GBP", "Axa Health", "Referral"), (stored.ParentCoveragePlan.PriceListCode, stored.ParentCoveragePlan.PriceListName,
            stored.ParentCoveragePlan.CoveragePercentage, stored.ComplementaryCoveragePlan.PriceListName, stored.Currency.CurrencyCode,
            stored.InsuranceProvider.InsuranceProviderName, stored.LinkedRequirementsForm.LinkedRequirementsFormName));
        Assert.Null(Stored(own.Id).LinkedRequirementsForm);
        Assert.Equal("Axa", Stored(other.Id).InsuranceProvider.InsuranceProviderName);
        // Called with only the provider id, it clears the form again.
        await Manager.UpdateCoveragePlanLinkedRequirementsFormAsync(Axa);
        Assert.Null(Stored(gold.Id).LinkedRequirementsForm);

        CoveragePlanBranchValueObject Branch(Guid id, string name) => CoveragePlanBranchValueObject.Create(new CreateCoveragePlanBranchValueObjectArgs
            { CoveragePlanId = gold.Id, CoveragePlanCode = "C1", BranchId = id, BranchCode = "BC" + name, BranchName = name, BranchActive = true });
        var main = Guid.NewGuid();
        // Adding branches is synchronous and does not save. The next line stores gold so the
        // branch updates find them.
        Manager.AddCoveragePlanBranchesList(gold, [Branch(main, "Main"), Branch(Guid.NewGuid(), "East")]);
        await GetRequiredService<ICoveragePlanRepository>().UpdateAsync(gold);
        // Keyed by branch id: only Main's copy is renamed to Central, and East stays active.
        await Manager.UpdateCoveragePlanBranchValueObject(main, "BC1", "Central", null);
        await Manager.UpdateCoveragePlanBranchValueObject(main, "BC1", "Central", false);
        Assert.Equal([("Central", false), ("East", true)], Stored(gold.Id).AllowedBranches.Select(b => (b.BranchName, b.BranchActive)).OrderBy(b => b.BranchName));
        // Branch changes are logged on the plan.
        Assert.Contains(Stored(gold.Id).CoveragePlanLogs, x => x.Action == CoveragePlanLogActionEnum.BranchesChanged);
    }

    [Fact]
    public async Task Plans_are_filtered_by_name_activity_provider_and_linked_form()
    {
        using var _ = SignIn();
        var gold = (await Create("C1", "Gold")).Value;
        var silver = (await Create("C2", "Silver")).Value;
        var other = (await Create("C3", "Gold Other", Guid.NewGuid())).Value;
        // Silver becomes inactive and gets a linked form given only by name.
        await Manager.UpdateAsync(silver, new UpdateCoveragePlanArgs { Active = false, LinkedRequirementsForm = new LinkedRequirementsFormArgs { LinkedRequirementsFormName = "Referral" } });

        // The name filter trims and ignores case: ' GOLD' matches Gold and Gold Other.
        Assert.Equal(new[] { gold.Id, other.Id }.Order(), (await Manager.CreateFilteredQuery(new CoveragePlanCreateFilteredQueryArgs { Name = " GOLD" })).Value.Select(x => x.Id).Order());
        Assert.Equal(silver.Id, Assert.Single((await Manager.CreateFilteredQuery(new CoveragePlanCreateFilteredQueryArgs { Active = false })).Value).Id);
        // With default args, two of the three plans pass.
        Assert.Equal(2, (await Manager.CreateFilteredQueryForLinkedRequirementsAsync(new CoveragePlanCreateFilteredQueryArgs())).Value.Count());
        // Axa's plans are Gold and Silver; Gold Other has another provider.
        Assert.Equal(2, (await Manager.GetQueryableByProviderIdAsync(Axa)).Value.Count());
        // The text 'gol' narrows Axa's two plans to Gold.
        Assert.Equal(gold.Id, Assert.Single((await Manager.GetQueryableByInsuranceProviderIdAsync(Axa, "gol")).Value).Id);
    }

    [Fact]
    public async Task Activation_is_toggled_with_a_log_and_an_event()
    {
        using var _ = SignIn();
        var gold = (await Create("C1", "Gold")).Value;
        // An unknown id gives a failed result rather than throwing.
        Assert.True((await Manager.ToggleCoveragePlanActivationAsync(Guid.NewGuid(), false)).IsFailed);

        var toggled = (await Manager.ToggleCoveragePlanActivationAsync(gold.Id, false)).Value;
        // Toggling to the value the plan already has adds no second event, which Assert.Single
        // below checks.
        await Manager.ToggleCoveragePlanActivationAsync(gold.Id, false);
        // The manager leaves saving to its caller.
        await GetRequiredService<ICoveragePlanRepository>().UpdateAsync(toggled);
        var stored = Stored(gold.Id);
        Assert.False(stored.Active);
        Assert.Contains(stored.CoveragePlanLogs, x => x.Action == CoveragePlanLogActionEnum.Deactivation);
        var activation = Assert.Single(Published<CoveragePlanActivationUpdatedEto>());
        Assert.Equal((gold.Id, false), (activation.CoveragePlanId, activation.Active));
    }

    [Fact]
    public async Task Plans_are_deleted_one_and_many_and_unknown_ids_fail()
    {
        using var _ = SignIn();
        var gold = (await Create("C1", "Gold")).Value;
        var silver = (await Create("C2", "Silver")).Value;
        var bronze = (await Create("C3", "Bronze")).Value;

        await Manager.DeleteAsync(gold.Id);
        Assert.Equal(gold.Id, Assert.Single(Published<CoveragePlanDeletedEto>()).CoveragePlanId);
        // A second delete of the same id throws.
        var unknown = await Assert.ThrowsAsync<BusinessException>(() => Manager.DeleteAsync(gold.Id));
        Assert.Equal(("ErrorCode:Adminpanel:414", $"Coverage Plan '{gold.Id}' was not found."), (unknown.Code, unknown.Message));

        // A list holding only the deleted id fails. One also holding silver succeeds, and its
        // event lists both ids as given.
        Assert.True((await Manager.DeleteManyAsync([gold.Id])).IsFailed);
        Assert.True((await Manager.DeleteManyAsync([silver.Id, gold.Id])).IsSuccess);
        Assert.Equal([silver.Id, gold.Id], Assert.Single(Published<CoveragePlanManyDeletedEto>()).CoveragePlanIds);
        // Only Bronze remains.
        Assert.Equal(bronze.Id, Assert.Single(await Manager.GetQueryableAsync()).Id);
    }
}
