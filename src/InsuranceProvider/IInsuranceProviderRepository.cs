/*
 * Persistence contract for insurance providers on the ABP generic repository. It adds an update of
 * additional info for a provider id and an address update driven by an args object, both returning
 * plain Tasks.
 */
using System;
using System.Threading.Tasks;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using Volo.Abp.Domain.Repositories;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public interface IInsuranceProviderRepository : IRepository<InsuranceProviderEntity, Guid>
    {
        Task UpdateInsuranceProviderAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);
        Task UpdateInsuranceProviderAddressAsync(UpdateInsuranceProviderAdressArgs args);

    }
}
