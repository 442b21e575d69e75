/*
 * Domain-service contract for doctors. It covers creation, lookups by id, user id, code or
 * predicate, and queries. It also covers updates to fields, last login, activation, code, linked
 * user, address and additional info, plus deletion. Most members wrap their outcome in a
 * FluentResults Result. The code check returns a bare bool, and SetDoctorUserInfo is synchronous
 * and returns the entity directly.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Doctor;
using gardenor.lims.adminpanel.Args.DoctorArgs;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Doctor;

public interface IDoctorManager : IDomainService
{
    Task<Result<DoctorEntity>> CreateAsync(DoctorEntity entity);

    Task<Result<DoctorEntity>> GetAsync(Guid id);

    Task<Result<IQueryable<DoctorEntity>>> CreateFilteredQuery(DoctorCreateFilteredQueryArgs args);

    Task<IQueryable<DoctorEntity>> GetQueryableAsync();
    Task<Result<DoctorEntity>> GetDoctorByUserIdAsync(Guid userId);
    Task<Result<DoctorEntity>> GetDoctorByCodeAsync(string code);
    Task<Result<DoctorEntity>> UpdateLastLoginDateAsync(DoctorEntity entity, DateTime lastLoginDate);
    /// <summary>
    /// isGlabUpdate is a nullable bool that defaults to false, so callers may also pass null.
    /// </summary>
    Task<Result<DoctorEntity>> UpdateAsync(DoctorEntity entity, UpdateDoctorArgs doctorArgs, bool? isGlabUpdate = false);
    Task DeleteAsync(Guid id);
    /// <summary>
    /// This takes an expression tree rather than a delegate, so a query provider can translate the
    /// predicate.
    /// </summary>
    Task<Result<DoctorEntity>> FirstOrDefaultAsync(Expression<Func<DoctorEntity, bool>> predicate);
    Task<Result<DoctorEntity>> ToggleUserActivationAsync(DoctorEntity entity, bool isActive);
    Task<Result<DoctorEntity>> AddAdditionalInfoAsync(DoctorEntity entity, AddAdditionalInfoToDoctorArgs args);
    Task<Result> UpdateAdditionalInfoAsync(Guid doctorId, UpdateAdditionalInfoValueObjectArgs args);
    Task RemoveAdditionalInfoAsync(DoctorEntity entity);

    /// <summary>
    /// Both list methods return Guid lists wrapped in a Result for the doctor with the given id.
    /// </summary>
    Task<Result<System.Collections.Generic.List<Guid>>> GetDoctorGlabUsersIdsListAsync(Guid id);
    Task<Result<System.Collections.Generic.List<Guid>>> GetDoctorSpecialtiesIdsListAsync(Guid id);
    Task<Result> UpdateDoctorAddressAsync(UpdateDoctorAddressArgs args);

    /// <summary>
    /// This returns a bare bool rather than a Result, and takes the doctor id together with the
    /// code to check.
    /// </summary>
    Task<bool> CheckIfCodeIsNotUnique(Guid id, string code);
    Task<Result<DoctorEntity>> UpdateCodeAsync(DoctorEntity entity, string code);

    Task<Result<DoctorEntity>> UpdateDoctorUserAsync(DoctorEntity entity, Guid userId, string username, string email);

    /// <summary>
    /// Unlike UpdateDoctorUserAsync, this is synchronous and returns the entity rather than a
    /// Result, so it can signal failure only by throwing.
    /// </summary>
    DoctorEntity SetDoctorUserInfo(DoctorEntity entity, Guid userId, string username, string email);
}
