/*
 * Repository contract for organization entities that adds an address update, driven by an argument
 * object, to ABP's generic Guid-keyed repository.
 */
using gardenor.lims.adminpanel.Args.Organization;
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.Organization
{
    public interface IOrganizationRepository : IRepository<OrganizationEntity, Guid>
    {
        Task UpdateOrganizationAddressAsync(UpdateOrganizationAddressArgs args);
    }
}
