/*
 * Declares the organization domain service, which ABP registers as a transient dependency.
 * GetAsync, CreateFilteredQuery, CreateAsync and UpdateAsync return FluentResults Result wrappers,
 * so callers check for success before using the value. GetQueryableAsync and DeleteAsync return
 * plain Tasks with no Result.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.Organization;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Organization
{
    public interface IOrganizationManager : IDomainService, ITransientDependency
    {
        Task<Result<OrganizationEntity>> GetAsync(Guid id);
        Task<Result<IQueryable<OrganizationEntity>>> CreateFilteredQuery(OrganizationCreateFilteredQueryArgs args);
        Task<IQueryable<OrganizationEntity>> GetQueryableAsync();
        Task<Result<OrganizationEntity>> CreateAsync(OrganizationEntity entity);
        Task<Result<OrganizationEntity>> UpdateAsync(OrganizationEntity entity, UpdateOrganizationArgs args);
        Task DeleteAsync(Guid id);
        Task<Result> UpdateOrganizationAddressAsync(UpdateOrganizationAddressArgs args);
    }
}
