/*
 * Exercises the currency manager end to end: creation with a duplicate-name check, filtered
 * queries by name and code, partial updates, and deletion. Every step runs under `SignIn`. Each
 * test builds its currencies through `New` and reads them back through the same manager. A failed
 * create or rename comes back as a result carrying one error message. It does not throw.
 */
using gardenor.lims.adminpanel.Args.Currency;
using gardenor.lims.adminpanel.Currency;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class CurrencyTests : AdminpanelTestBase
{
    private ICurrencyManager Manager => GetRequiredService<ICurrencyManager>();

    /// <summary>
    /// Builds an active currency with exchange rate 1 and a description equal to its name. Each
    /// call gets a fresh `Id`, so two currencies built here can only clash on name or code.
    /// </summary>
    private static CurrencyEntity New(string name, string code) => CurrencyEntity.Create(new CreateCurrencyArgs
    {
        Id = Guid.NewGuid(), Name = name, Code = code, IsActive = true, ExchangeRate = 1, Description = name
    });

    [Fact]
    public async Task Currencies_are_created_filtered_updated_and_deleted()
    {
        using var _ = SignIn();
        var egp = (await Manager.CreateAsync(New("EGP", "001"))).Value;
        var usd = (await Manager.CreateAsync(New("USD", "002"))).Value;

        // The code "003" is new, so the single error comes from the repeated name alone.
        var taken = await Manager.CreateAsync(New("EGP", "003"));
        Assert.Equal("Currency with name 'EGP' already exists.", Assert.Single(taken.Errors).Message);

        // The filter " us" has a leading space and is lower case, yet it still finds "USD". The
        // name filter therefore matches a trimmed, case-insensitive part of the name.
        Assert.Equal(usd.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { Name = " us" })).Value).Id);
        Assert.Equal(egp.Id, Assert.Single((await Manager.CreateFilteredQuery(new() { Code = "001" })).Value).Id);
        // An empty filter applies no condition and returns both currencies.
        Assert.Equal(2, (await Manager.CreateFilteredQuery(new())).Value.Count());

        // Only `ExchangeRate` and `IsDefault` are set. The check below shows that the unset
        // `Name`, `Code` and `IsActive` keep their stored values.
        Assert.True((await Manager.UpdateAsync(usd, new() { ExchangeRate = 48.5m, IsDefault = true })).IsSuccess);
        var stored = (await Manager.GetAsync(usd.Id)).Value;
        Assert.Equal((48.5m, true, "USD", "002", true), (stored.ExchangeRate, stored.IsDefault, stored.Name, stored.Code, stored.IsActive));

        await Manager.DeleteAsync(egp.Id);
        // After the delete, the queryable no longer yields EGP, leaving only USD.
        Assert.Equal(usd.Id, Assert.Single(await Manager.GetQueryableAsync()).Id);
    }

    [Fact]
    public async Task Renaming_to_a_taken_name_fails_and_changes_nothing()
    {
        using var _ = SignIn();
        await Manager.CreateAsync(New("EGP", "001"));
        var usd = (await Manager.CreateAsync(New("USD", "002"))).Value;

        // The update asks for a taken name and a new code together.
        var result = await Manager.UpdateAsync(usd, new() { Name = "EGP", Code = "009" });

        Assert.Equal("Currency with name 'EGP' already exists.", Assert.Single(result.Errors).Message);
        // The in-memory entity still holds both its old name and its old code. The name check
        // therefore runs before any field is changed, so the free code "009" is not applied
        // either.
        Assert.Equal(("USD", "002"), (usd.Name, usd.Code));
        // Keeping its own name is no conflict.
        Assert.True((await Manager.UpdateAsync(usd, new() { Name = "USD" })).IsSuccess);
    }
}
