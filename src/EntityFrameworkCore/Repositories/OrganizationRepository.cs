/*
 * Replaces the address of every organization in a region with one built from the given region and
 * place names, then saves at once through the context.
 */
using gardenor.lims.adminpanel.Args.Organization;
using gardenor.lims.adminpanel.Organization;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class OrganizationRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, OrganizationEntity, Guid>(dbContextProvider), IOrganizationRepository
{
    /// <summary>Rewrites the address names of every organization in the region with this id.</summary>
    public async Task UpdateOrganizationAddressAsync(UpdateOrganizationAddressArgs args)
    {
        // Matching is on the owned address's region id. No match gives an empty list and nothing
        // to save.
        var organizations = await (await GetQueryableAsync()).Where(x => x.Address.RegionId == args.RegionId).ToListAsync();
        organizations.ForEach(x => x.Address = OrganizationAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
