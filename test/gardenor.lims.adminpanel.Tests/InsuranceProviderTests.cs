/*
 * Drives the insurance provider manager through create, look-up, filtering, updates, address and
 * additional-info changes, activation and deletion, checking both the stored rows and the side
 * effects. Create builds every provider with the same region and category ids. Same copies a
 * provider's data into update args, so a test changes only the fields it sets. Stored reads a
 * provider through a new service scope. Logs sorts the log actions by enum value, so expected
 * lists follow the enum order, not the order in which the actions happened.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.InsuranceProvider;
using gardenor.lims.adminpanel.LocalEventArgs.InsuranceProvider;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class InsuranceProviderTests : AdminpanelTestBase
{
    /// <summary>
    /// Every provider the tests create shares this region id, which lets the region-wide address
    /// update reach all of them.
    /// </summary>
    private static readonly Guid RegionId = Guid.NewGuid();
    private static readonly Guid CategoryId = Guid.NewGuid();
    private static readonly DateTime Start = new(2026, 1, 1);
    private IInsuranceProviderManager Manager => GetRequiredService<IInsuranceProviderManager>();

    private async Task<Result<InsuranceProviderEntity>> Create(string code, string name) => await Manager.CreateAsync(InsuranceProviderEntity.Create(new CreateInsuranceProviderArgs
    {
        Id = Guid.NewGuid(), Code = code, Name = name, IsActive = true, PhoneNumber = "0100", ContractStartDate = Start, ContractExpireDate = Start.AddYears(1),
        PaymentType = PaymentTypeEnum.Credit, VisitMinimumPaidPercentage = 10, ProviderCategoryId = CategoryId, ProviderCategoryName = "Private",
        RegionId = RegionId, RegionName = "Waer", CityName = "Homs", StateName = "Homs Governorate", CountryName = "Syria"
    }));

    /// <summary>Update args that repeat the provider's data.</summary>
    private static UpdateInsuranceProviderArgs Same(InsuranceProviderEntity x) => new()
    {
        Code = x.Code, Name = x.Name, IsActive = x.IsActive, PhoneNumber = x.PhoneNumber, ContractStartDate = x.ContractStartDate, ContractExpireDate = x.ContractExpireDate,
        PaymentType = x.PaymentType, VisitMinimumPaidPercentage = x.VisitMinimumPaidPercentage, PortalLoginPassword = x.PortalLoginPassword,
        ProviderCategoryId = CategoryId, RegionId = RegionId
    };

    private InsuranceProviderEntity Stored(Guid id)
    {
        using var scope = Application.ServiceProvider.CreateScope();
        return scope.ServiceProvider.GetRequiredService<IInsuranceProviderRepository>().GetAsync(id).Result;
    }

    /// <summary>The actions of the provider's logs, in the order of the enum.</summary>
    private List<InsuranceProviderLogActionEnum> Logs(Guid id) => Manager.GetLogsListByInsuranceProviderIdAsync(id).Result.Value.Select(x => x.LogAction).Order().ToList();

    [Fact]
    public async Task Providers_are_created_looked_up_and_filtered_and_a_taken_code_fails()
    {
        using var _ = SignIn();
        var axa = (await Create("I1", "Axa")).Value;
        var bupa = (await Create("I2", "Bupa")).Value;
        // A second provider with the taken code I1 fails with one error naming that code; its name
        // differs, so only the code clashes.
        Assert.Equal("Insurance Provider with code 'I1' already exists.", Assert.Single((await Create("I1", "Other")).Errors).Message);

        var stored = Stored(axa.Id);
        Assert.Equal(("Homs", "Homs Governorate", "Private"), (stored.Address.CityName, stored.Address.StateName, stored.ProviderCategory.ProviderCategoryName));
        Assert.Equal([InsuranceProviderLogActionEnum.CreateSuccessfully], Logs(axa.Id));
        // Only the two successful creates publish a created event, each carrying TenantA, the
        // provider id and its code; the refused I1 create publishes none.
        Assert.Equal([(TenantA, axa.Id, "I1"), (TenantA, bupa.Id, "I2")],
            Published<InsuranceProviderCreatedEto>().Select(e => (e.TenantId, e.InsuranceProviderId, e.InsuranceProviderCode)));

        // The code look-up trims and ignores case, so " i2 " finds I2, while an unknown code gives
        // a failed result rather than an exception.
        Assert.Equal(bupa.Id, (await Manager.GetInsuranceProviderByCodeAsync(" i2 ")).Value.Id);
        Assert.True((await Manager.GetInsuranceProviderByCodeAsync("I9")).IsFailed);
        var userId = Guid.NewGuid();
        // Linking a portal user stores the login name on the provider and makes the provider
        // reachable by that user id.
        await Manager.UpdateInsuranceProviderUserAsync(bupa, userId, "bupa.portal");
        Assert.Equal(("bupa.portal", bupa.Id), (Stored(bupa.Id).PortalLoginUserName, (await Manager.GetInsuranceProviderByUserIdAsync(userId)).Value.Id));

        // The name filter takes a trimmed, case-insensitive part of the name. Filters given
        // together must all match, so code i2 among both ids yields only Bupa. An empty id list
        // does not restrict the result and gives both providers.
        Assert.Equal(axa.Id, Assert.Single((await Manager.CreateFilteredQuery(new InsuranceProviderCreateFilteredQueryArgs { Name = " AX" })).Value).Id);
        Assert.Equal(bupa.Id, Assert.Single((await Manager.CreateFilteredQuery(new InsuranceProviderCreateFilteredQueryArgs { Code = "i2", Ids = [axa.Id, bupa.Id] })).Value).Id);
        Assert.Equal(2, (await Manager.CreateFilteredQuery(new InsuranceProviderCreateFilteredQueryArgs { Ids = [] })).Value.Count());
    }

    [Fact]
    public async Task An_update_logs_each_changed_field_and_checks_code_and_portal_login()
    {
        using var _ = SignIn();
        var axa = (await Create("I1", "Axa")).Value;
        await Create("I2", "Bupa");

        // Changing the code to one that another provider holds is refused with a message naming
        // that code.
        var taken = Same(axa);
        taken.Code = "I2";
        Assert.Equal("Insurance Provider with code 'I2' already exists.", Assert.Single((await Manager.UpdateAsync(axa, taken)).Errors).Message);
        var noUser = Same(axa);
        // For a provider with no portal login user, turning on portal access is expected to fail.
        noUser.PortalLoginAccess = true;
        Assert.True((await Manager.UpdateAsync(axa, noUser)).IsFailed);

        var args = Same(axa);
        args.Name = "Axa Health";
        args.IsActive = false;
        args.MaximumServicesNumber = 3;
        args.RegionId = Guid.NewGuid();
        (args.RegionName, args.CityName, args.StateName, args.CountryName) = ("Mezzeh", "Damascus", "Damascus Governorate", "Syria");
        Assert.True((await Manager.UpdateAsync(axa, args)).IsSuccess);

        var stored = Stored(axa.Id);
        Assert.Equal(("Axa Health", false, 3, "Damascus"), (stored.Name, stored.IsActive, stored.MaximumServicesNumber, stored.Address.CityName));
        // Besides the creation entry, one log is expected per changed field. The active flag
        // turned off gives DeactivatedSuccessfully and the new region gives AddressChanged, while
        // the maximum services number and the name give their own entries; all are listed here in
        // enum order.
        Assert.Equal([InsuranceProviderLogActionEnum.CreateSuccessfully, InsuranceProviderLogActionEnum.DeactivatedSuccessfully, InsuranceProviderLogActionEnum.AddressChanged,
            InsuranceProviderLogActionEnum.MaximumServicesNumberChanged, InsuranceProviderLogActionEnum.NameChanged], Logs(axa.Id));
        // The whole update publishes a single updated event carrying the new name and the
        // unchanged code, so the two refused updates published none.
        var updated = Assert.Single(Published<InsuranceProviderUpdatedEto>());
        Assert.Equal((axa.Id, "Axa Health", "I1"), (updated.InsuranceProviderId, updated.InsuranceProviderName, updated.InsuranceProviderCode));
    }

    [Fact]
    public async Task Address_additional_info_activation_and_deletion()
    {
        using var _ = SignIn();
        var axa = (await Create("I1", "Axa")).Value;
        var bupa = (await Create("I2", "Bupa")).Value;

        // The update names no provider and is matched by region id; both providers share RegionId,
        // so both get the new region and city names.
        Assert.True((await Manager.UpdateInsuranceProviderAddressAsync(new UpdateInsuranceProviderAdressArgs
            { RegionId = RegionId, RegionName = "Old Town", CityName = "Homs City", StateName = "Homs", CountryName = "Syria" })).IsSuccess);
        Assert.All(new[] { Stored(axa.Id), Stored(bupa.Id) }, x => Assert.Equal(("Old Town", "Homs City"), (x.Address.RegionName, x.Address.CityName)));

        var typeId = Guid.NewGuid();
        CreateAdditionalInfoArgs Info(string value) => new() { AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "Tax No", AdditionalInfoValue = value, ValidationRegex = "^[0-9]+$" };
        // The value abc fails the type's digits-only pattern, so the call throws and adds nothing
        // to the provider.
        await Assert.ThrowsAsync<UserFriendlyException>(() => Manager.AddAdditionalInfoAsync(axa, new InsuranceProviderAdditionalInfoArgs { AdditionalInfo = [Info("abc")] }));
        Assert.Empty(axa.AdditionalInfo);
        await Manager.AddAdditionalInfoAsync(axa, new InsuranceProviderAdditionalInfoArgs { InsuranceProviderId = axa.Id, InsuranceProviderCode = "I1", AdditionalInfo = [Info("123")] });
        await Manager.DeactivateInsuranceProvider(axa);
        // Updating by type id renames the type on the stored info, while its value 123 and the
        // code I1 stay.
        await Manager.UpdateAdditionalInfoAsync(axa.Id, new UpdateAdditionalInfoValueObjectArgs { AdditionalInfoTypeId = typeId, AdditionalInfoTypeName = "Tax Number" });
        var info = Assert.Single(Stored(axa.Id).AdditionalInfo);
        Assert.Equal(("Tax Number", "123", "I1"), (info.AdditionalInfoTypeName, info.AdditionalInfoValue, info.InsuranceProviderCode));

        Assert.False(Stored(axa.Id).IsActive);
        // Deactivating an already inactive provider adds no second log entry, as the single
        // DeactivatedSuccessfully in the list below shows.
        await Manager.DeactivateInsuranceProvider(axa);
        await Manager.ActivateInsuranceProvider(axa);
        Assert.True(Stored(axa.Id).IsActive);
        Assert.Equal([InsuranceProviderLogActionEnum.CreateSuccessfully, InsuranceProviderLogActionEnum.ActivatedSuccessfully,
            InsuranceProviderLogActionEnum.DeactivatedSuccessfully, InsuranceProviderLogActionEnum.AdditionalInfoAdded], Logs(axa.Id));

        // Deleting publishes one deleted event and removes the provider's logs as well, so a later
        // read fails and only Bupa stays queryable.
        await Manager.DeleteAsync(axa);
        Assert.Equal(axa.Id, Assert.Single(Published<InsuranceProviderDeletedEto>()).InsuranceProviderId);
        Assert.Equal(bupa.Id, Assert.Single(await Manager.GetQueryableAsync()).Id);
        Assert.True((await Manager.GetAsync(axa.Id)).IsFailed);
        Assert.Empty(Logs(axa.Id));
    }
}
