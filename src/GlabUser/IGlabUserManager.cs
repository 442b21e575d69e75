/*
 * Domain-service contract for GlabUser records. It covers creation, lookups by id, code, user id
 * and user name, queries, updates and deletion. It also handles branch role value objects,
 * additional info, and changes to user name, code and password. The async lookups by code and by
 * user name accept a CancellationToken. Most members return a FluentResults Result, but the branch
 * role members are synchronous and the uniqueness checks return bare bools.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.GlabUserArgs;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.GlabUser
{
    public interface IGlabUserManager : IDomainService
    {
        Task<Result<GlabUserEntity>> CreateAsync(GlabUserEntity entity);

        Task<Result<GlabUserEntity>> GetAsync(Guid id);

        Task<Result<GlabUserEntity>> GetGlabUserByCodeAsync(string code, CancellationToken cancellationToken = default);

        Task<Result<IQueryable<GlabUserEntity>>> CreateFilteredQuery(GlabUserCreateFilteredQueryArgs args);

        Task<IQueryable<GlabUserEntity>> GetQueryableAsync();

        /// <summary>
        /// Here isGlabUpdate is a plain bool defaulting to false, whereas the doctor and insurance
        /// provider managers use a nullable one.
        /// </summary>
        Task<Result<GlabUserEntity>> UpdateAsync(GlabUserEntity entity, UpdateGlabUserArgs userArgs, bool isGlabUpdate = false);

        Task DeleteAsync(Guid id);

        Task<Result<GlabUserEntity>> GetGlabUserByUserIdAsync(Guid userId);

        Task<Result<GlabUserEntity>> UpdateLastLoginDateAsync(GlabUserEntity entity, DateTime lastLoginDate);

        /// <summary>
        /// This is synchronous and returns the entity in a Result; with no Task, it does no awaited
        /// work.
        /// </summary>
        Result<GlabUserEntity> AddGlabUserBranchRoleValueObject(
            GlabUserEntity entity,
            GlabUserBranchAuthorityRoleValueObject input);

        /// <summary>
        /// It is likewise synchronous and takes only the entity.
        /// </summary>
        Result<GlabUserEntity> RemoveAllGlabUserBranchRoleValueObject(GlabUserEntity entity);

        Task<Result<GlabUserEntity>> AddAdditionalInfoAsync(
            GlabUserEntity entity,
            AddAdditionalInfoToGlabUserArgs args);

        Task<Result> UpdateAdditionalInfoAsync(
            Guid glabUserId,
            Args.AdditionalInfo.UpdateAdditionalInfoValueObjectArgs args);

        Task RemoveAdditionalInfoAsync(GlabUserEntity entity);

        Task<Result<GlabUserEntity>> UpdateUserNameAsync(
            GlabUserEntity entity,
            string newUserName);

        /// <summary>
        /// Both checks return bare bools rather than Results, and each takes the entity id with the
        /// value being checked.
        /// </summary>
        Task<bool> CheckIfUserNameIsNotUnique(Guid entityId, string userName);

        Task<bool> CheckIfCodeIsNotUnique(Guid entityId, string code);

        Task<Result<GlabUserEntity>> UpdateCodeAsync(
            GlabUserEntity entity,
            string code);

        /// <summary>
        /// This takes the new password as a plain string and returns the updated entity in a
        /// Result.
        /// </summary>
        Task<Result<GlabUserEntity>> ResetPasswordAsync(
            GlabUserEntity entity,
            string newPassword);

        Task<Result<GlabUserEntity>> GetGlabUserByUserNameAsync(string username,
        CancellationToken cancellationToken = default);
    }
}
