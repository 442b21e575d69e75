/*
 * Domain-service contract for insurance providers. It covers lookups by id, user id, code or
 * predicate, queries, create and update. It also covers additional info, address, activation
 * state, log reads, code and linked user changes, and deletion. Most members return a
 * FluentResults Result, while SetInsuranceProviderUser returns the entity directly and the code
 * check returns a bare bool. Unlike the doctor manager, deletion takes the entity rather than an
 * id.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.InsuranceProvider
{
    public interface IInsuranceProviderManager : IDomainService
    {
        Task<Result<InsuranceProviderEntity>> GetAsync(Guid id);

        Task<IQueryable<InsuranceProviderEntity>> GetQueryableAsync();
        Task<Result<InsuranceProviderEntity>> GetInsuranceProviderByUserIdAsync(Guid userId);
        Task<Result<InsuranceProviderEntity>> GetInsuranceProviderByCodeAsync(string code);

        Task<Result<InsuranceProviderEntity>> CreateAsync(InsuranceProviderEntity entity);

        /// <summary>
        /// isGlabUpdate is nullable with a default of false, so callers may also pass null.
        /// </summary>
        Task<Result<InsuranceProviderEntity>> UpdateAsync(
            InsuranceProviderEntity entity,
            UpdateInsuranceProviderArgs args,
            bool? isGlabUpdate = false);

        Task<Result<IQueryable<InsuranceProviderEntity>>> CreateFilteredQuery(InsuranceProviderCreateFilteredQueryArgs args);

        Task<Result<InsuranceProviderEntity>> AddAdditionalInfoAsync(
            InsuranceProviderEntity entity,
            InsuranceProviderAdditionalInfoArgs args);

        Task<Result> UpdateAdditionalInfoAsync(
            Guid InsuranceProviderId,
            UpdateAdditionalInfoValueObjectArgs args);

        Task RemoveAdditionalInfoAsync(InsuranceProviderEntity entity);

        Task DeleteAsync(InsuranceProviderEntity entity);

        Task<Result> UpdateInsuranceProviderAddressAsync(UpdateInsuranceProviderAdressArgs args);

        /// <summary>
        /// Activation and deactivation are separate members, and each returns the entity in a
        /// Result.
        /// </summary>
        Task<Result<InsuranceProviderEntity>> DeactivateInsuranceProvider(InsuranceProviderEntity entity);

        Task<Result<InsuranceProviderEntity>> ActivateInsuranceProvider(InsuranceProviderEntity entity);

        /// <summary>
        /// The provider's log entries come back as a query of value objects inside a Result, so the
        /// caller can still filter or page them before enumerating.
        /// </summary>
        Task<Result<IQueryable<InsuranceProviderLogValueObject>>> GetLogsListByInsuranceProviderIdAsync(Guid id);

        /// <summary>
        /// This takes an expression tree so a query provider can translate the predicate, and the
        /// outcome comes back in a Result.
        /// </summary>
        Task<Result<InsuranceProviderEntity>> FirstOrDefaultAsync(Expression<Func<InsuranceProviderEntity, bool>> predicate);

        Task<Result<InsuranceProviderEntity>> UpdateCodeAsync(InsuranceProviderEntity entity, string code);

        Task<Result<InsuranceProviderEntity>> UpdateInsuranceProviderUserAsync(InsuranceProviderEntity entity, Guid userId, string username);

        /// <summary>
        /// This is synchronous and returns the entity directly, so unlike
        /// UpdateInsuranceProviderUserAsync it has no Result to carry a failure. It takes no email,
        /// unlike the doctor counterpart.
        /// </summary>
        InsuranceProviderEntity SetInsuranceProviderUser(InsuranceProviderEntity entity, Guid userId, string username);

        /// <summary>
        /// This returns a bare bool for the pair of provider id and code.
        /// </summary>
        Task<bool> CheckIfCodeIsNotUnique(Guid id, string code);
    }
}
