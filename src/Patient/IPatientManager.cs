/*
 * Declares the patient domain service, which ABP registers as transient. It covers lookup by id,
 * user id, code or predicate, filtered querying, creation, profile and account-link updates,
 * additional info, addresses and deletion. Most members return FluentResults Result wrappers that
 * carry either the patient or only a success state. DeleteAsync, RemoveAdditionalInfoAsync and
 * GetQueryableAsync return plain Tasks, and SetPatientUser is synchronous. Several updates take an
 * existing PatientEntity plus new values, so the caller fetches the entity first. The nationality,
 * identity type and title members are keyed by the id of that lookup value rather than by a
 * patient id.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.PatientArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Patient
{
    public interface IPatientManager : IDomainService, ITransientDependency
    {
        Task<Result<PatientEntity>> GetAsync(Guid id);
        Task<Result<IQueryable<PatientEntity>>> CreateFilteredQuery(PatientCreateFilteredQueryArgs args);
        Task<IQueryable<PatientEntity>> GetQueryableAsync();
        Task<Result<PatientEntity>> CreateAsync(PatientEntity entity);
        Task<Result<PatientEntity>> UpdateCodeAsync(PatientEntity entity, string code);
        Task<Result<PatientEntity>> UpdatePatientUserAsync(PatientEntity entity, Guid userId, string username, string email);
        /// <summary>
        /// This is the only synchronous member. It returns the entity directly with no Result
        /// wrapper, unlike UpdatePatientUserAsync, which takes the same arguments.
        /// </summary>
        public PatientEntity SetPatientUser(PatientEntity entity, Guid userId, string username, string email);
        Task<Result<PatientEntity>> GetPatientByUserIdAsync(Guid userId);
        Task<Result<PatientEntity>> GetPatientByCodeAsync(string code);
        Task<Result<PatientEntity>> UpdateLastLoginDateAsync(PatientEntity entity, DateTime lastLoginDate);
        Task<Result<PatientEntity>> UpdateAsync(PatientEntity entity, UpdatePatientArgs patientArgs);
        Task<Result<PatientEntity>> ToggleUserActivationAsync(PatientEntity entity, bool isActive);
        Task<Result<PatientEntity>> FirstOrDefaultAsync(Expression<Func<PatientEntity, bool>> predicate);
        Task DeleteAsync(Guid id);
        Task<Result<PatientEntity>> AddAdditionalInfoAsync(PatientEntity entity, AddAdditionalInfoToPatientArgs args);
        Task<Result> UpdateAdditionalInfoAsync(Guid patientId, UpdateAdditionalInfoValueObjectArgs args);
        Task RemoveAdditionalInfoAsync(PatientEntity entity);
        Task<Result> DeleteManyAsync(List<Guid> ids);
        Task<Result> UpdatePatientAddressAsync(UpdatePatientAdressArgs args);
        Task<Result> UpdatePatientNationalityAsync(Guid nationalityId, string nationalityName);
        Task<Result> UpdatePatientIdentityTypeAsync(Guid identityTypeId, string identityTypeName);
        Task<Result> DeletePatientNationalityAsync(Guid nationalityId);
        Task<Result> DeletePatientIdentityTypeAsync(Guid identityTypeId);
        Task<Result> UpdatePatientTitleAsync(Guid titleId, string titleName);
        Task<Result> DeletePatientTitleAsync(Guid titleId);
        Task<bool> CheckIfCodeIsNotUnique(Guid id, string code);
    }
}
