/*
 * Same pattern as the doctor repository, for insurance providers: one provider's additional-info
 * entries of a type are rebuilt from new type data, every provider in a region gets a new address,
 * and each method saves at once.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using gardenor.lims.adminpanel.InsuranceProvider;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class InsuranceProviderRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, InsuranceProviderEntity, Guid>(dbContextProvider), IInsuranceProviderRepository
{
    /// <summary>Rewrites the type data of the provider's entries of that additional-info type.</summary>
    public async Task UpdateInsuranceProviderAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        // GetAsync fails when no provider has this id, before anything is changed.
        var provider = await GetAsync(id);
        // Rebuilt entries also keep the provider code, besides the provider id, type id and value.
        // Only the name, regex and obligatoriness come from args.
        provider.AddInsuranceProviderAdditionalInfoList(provider.AdditionalInfo.Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x
            : InsuranceProviderAdditionalInfoValueObject.Create(x.InsuranceProviderId, x.InsuranceProviderCode, x.AdditionalInfoTypeId, args.AdditionalInfoTypeName,
                x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness)).ToList());
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>Rewrites the address names of every provider in the region with this id.</summary>
    public async Task UpdateInsuranceProviderAddressAsync(UpdateInsuranceProviderAdressArgs args)
    {
        var providers = await (await GetQueryableAsync()).Where(x => x.Address.RegionId == args.RegionId).ToListAsync();
        // Every address field comes from args, so all providers in the region end up with
        // identical addresses.
        providers.ForEach(x => x.Address = InsuranceProviderAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
