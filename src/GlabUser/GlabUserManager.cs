/*
 * Domain service that creates, reads and updates GlabUser entities through IGlabUserRepository,
 * wrapping most results in FluentResults. Creation and the full update reject a duplicate email or
 * user name by throwing a BusinessException with error code 410. UpdateUserNameAsync and
 * ResetPasswordAsync instead return failed Results for null or blank input and for repository
 * errors. The full update swaps the attachment list and publishes an AttachementUpdatedEto that is
 * delivered when the unit of work completes. Several methods change the entity only in memory and
 * leave saving it to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using gardenor.lims.adminpanel.Args.GlabUserArgs;
using gardenor.lims.adminpanel.LocalEventArgs.Shared;
using System.Linq;
using Volo.Abp.Domain.Repositories;
using System.Linq.Expressions;

namespace gardenor.lims.adminpanel.GlabUser
{
    public class GlabUserManager : DomainService, IGlabUserManager
    {
        private readonly IGlabUserRepository GlabUserRepository;
        private IStringLocalizer<adminpanelResource> Localizer;
        private readonly ILocalEventBus LocalEventBus;
        public GlabUserManager(IGlabUserRepository glabUserRepository, IStringLocalizer<adminpanelResource> localizer, ILocalEventBus localEventBus)
        {
            GlabUserRepository = glabUserRepository;
            Localizer = localizer;
            LocalEventBus = localEventBus;
        }
     
        /// <summary>
        /// Email is checked before user name, so a new user that clashes on both gets the email
        /// error. Both failures use code 410 with a localized message naming the clashing field and
        /// value. Otherwise the inserted entity is wrapped in Ok.
        /// </summary>
        public async Task<Result<GlabUserEntity>> CreateAsync(GlabUserEntity entity)
        {
            if (await GlabUserRepository.AnyAsync(x => x.Email == entity.Email))
            {
                throw new BusinessException("ErrorCode:Adminpanel:410", Localizer["ErrorCode:Adminpanel:410", "GlabUser", "Email:" + entity.Email], null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
            }


            if (await GlabUserRepository.AnyAsync(x => x.UserName == entity.UserName))
            {
                throw new BusinessException("ErrorCode:Adminpanel:410", Localizer["ErrorCode:Adminpanel:410", "GlabUser", "Username: "+ entity.UserName], null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
            }
            return Result.Ok(await GlabUserRepository.InsertAsync(entity));
        }
        public async Task<Result<IQueryable<GlabUserEntity>>> CreateFilteredQuery(GlabUserCreateFilteredQueryArgs args)
        {
            var queryable = await GlabUserRepository.GetQueryableAsync();

            return Result.Ok(queryable);
        }


        /// <summary>
        /// The repository's predicate GetAsync throws when no user matches, so a missing id
        /// surfaces as an exception, never as a failed Result.
        /// </summary>
        public async Task<Result<GlabUserEntity>> GetAsync(Guid id)
        {
            return Result.Ok(await GlabUserRepository.GetAsync(x => x.Id == id));
        }
       

        /// <summary>
        /// Lowers and trims both the stored code and the argument before comparing, so ' AB12 '
        /// finds a stored 'ab12'. A missing code gives a failed Result instead of an exception.
        /// </summary>
        public async Task<Result<GlabUserEntity>> GetGlabUserByCodeAsync(string code, CancellationToken cancellationToken = default)
        {
            var glabUser = await GlabUserRepository
                .FirstOrDefaultAsync(
                    x => string.Equals(
                        x.Code.ToLower().Trim(),
                        code.ToLower().Trim()
                    ),
                    cancellationToken: cancellationToken
                );

            if (glabUser == null) return Result.Fail("Glab User code does not exist");

            return Result.Ok(glabUser);
        }
        public async Task<IQueryable<GlabUserEntity>> GetQueryableAsync()
        {
            return await GlabUserRepository.GetQueryableAsync();
        }
        /// <summary>
        /// When isGlabUpdate is true, the whole block below is skipped. That means no blank or
        /// uniqueness checks, attachments, employment, name, signature and lockout fields stay as
        /// they are, and no event is published. UserName and Email are still overwritten from
        /// userArgs afterwards.
        /// </summary>
        public async Task<Result<GlabUserEntity>> UpdateAsync(GlabUserEntity entity, UpdateGlabUserArgs userArgs, bool isGlabUpdate = false)
        {
            if (!isGlabUpdate)
            {
                // Both guards pass the args type name as the parameter name, so the exception
                // names UpdateGlabUserArgs rather than the blank field.
                Check.NotNullOrWhiteSpace(
                userArgs.UserName, nameof(UpdateGlabUserArgs));
                Check.NotNullOrWhiteSpace(
                    userArgs.Email, nameof(UpdateGlabUserArgs));

                // The entity's own id is excluded, so resubmitting the current email or user name
                // passes, while a match on any other user throws 410.
                if (await CheckIfEmailIsNotUnique(entity.Id, userArgs.Email))
                {
                    throw new BusinessException("ErrorCode:Adminpanel:410", Localizer["ErrorCode:Adminpanel:410", "GlabUser", "Email:" + userArgs.Email], null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                }

                if (await CheckIfUserNameIsNotUnique(entity.Id, userArgs.UserName))
                {
                    throw new BusinessException("ErrorCode:Adminpanel:410", Localizer["ErrorCode:Adminpanel:410", "GlabUser", "Username: " + userArgs.UserName], null, null, Microsoft.Extensions.Logging.LogLevel.Warning);  }

                // The previous list reference is kept before it is replaced, so the published
                // event carries both the old and the new attachment lists.
                List<string> oldAtachements;
                oldAtachements = entity.Attachments;
                entity.Attachments = userArgs.Attachments;
                entity.EmploymentDate = userArgs.EmploymentDate;
                entity.MiddleName = userArgs.MiddleName;
                entity.LastName = userArgs.LastName;
                entity.EmployeeID = userArgs.EmployeeID;
                entity.SignatureImage = userArgs.SignatureImage;
                entity.LockoutEnabled = userArgs.LockoutEnabled;

                // Queued with onUnitOfWorkComplete, so handlers receive it only when the
                // surrounding unit of work completes, and that unit of work includes the
                // repository update below.
                await PublishAttachementUpdatedEventAsync(entity.TenantId, oldAtachements, entity.Attachments);

            }

            // These fields are copied on both paths, and a single UpdateAsync then persists
            // everything assigned in this method.
            entity.UserPhoto = userArgs.UserPhoto;
            entity.UserName = userArgs.UserName;
            entity.Email = userArgs.Email;
            entity.IsActive = userArgs.IsActive;
            entity.GivenName = userArgs.GivenName;
            entity.PhoneNumber = userArgs.PhoneNumber;
            entity.IdentityNumber = userArgs.IdentityNumber;
            await GlabUserRepository.UpdateAsync(entity);
            return Result.Ok(entity);

        }
        public async Task DeleteAsync(Guid id)
        {
            await GlabUserRepository.DeleteAsync(id);
        }

        /// <summary>
        /// FirstOrDefaultAsync can return null, and the implicit conversion to Result turns that
        /// into a successful Result whose Value is null, so a missing user shows up only as a null
        /// Value.
        /// </summary>
        public async Task<Result<GlabUserEntity>> GetGlabUserByUserIdAsync(Guid userId)
        {
            return await GlabUserRepository
                .FirstOrDefaultAsync(
                    x => x.UserId == userId);
        }
        public async Task<Result<GlabUserEntity>> UpdateLastLoginDateAsync(GlabUserEntity entity, DateTime lastLoginDate)
        {
            entity.UpdateLastLoginDate(lastLoginDate);
            await GlabUserRepository.UpdateAsync(entity);

            return Result.Ok(entity);
        }
        /// <summary>
        /// Changes only the in-memory entity and saves nothing here, so the branch role list is
        /// persisted only when the caller updates the entity; the removal method below works the
        /// same way.
        /// </summary>
        public Result<GlabUserEntity> AddGlabUserBranchRoleValueObject(GlabUserEntity entity, GlabUserBranchAuthorityRoleValueObject input)
        {
            entity.AddGlabUserBranchRoleValueObject(input);

            return Result.Ok(entity);
        }
        public Result<GlabUserEntity> RemoveAllGlabUserBranchRoleValueObject(GlabUserEntity entity)
        {
            entity.RemoveAllGlabUserBranchRoleValueObject();
            return Result.Ok(entity);
        }

        /// <summary>
        /// A null entity or a blank name returns a failed Result instead of throwing, and
        /// repository errors are logged and wrapped the same way. No uniqueness check runs here,
        /// unlike the checks in UpdateAsync.
        /// </summary>
        public async Task<Result<GlabUserEntity>> UpdateUserNameAsync(GlabUserEntity entity, string newUserName)
        {
            if (entity == null)
            {
                return Result.Fail<GlabUserEntity>("Entity cannot be null");
            }
            if (string.IsNullOrWhiteSpace(newUserName))
            {
                return Result.Fail<GlabUserEntity>("Username cannot be empty");
            }

            try
            {
                entity.UserName = newUserName;
                await GlabUserRepository.UpdateAsync(entity);
                return Result.Ok(entity);
            }
            catch (Exception ex)
            {
                Logger.LogError($"Error updating username: {ex.Message}");
                return Result.Fail<GlabUserEntity>($"Failed to update username: {ex.Message}");
            }
        }

        /// <summary>
        /// ToList forces the Select, so every item is checked before anything is added. The first
        /// value that fails its pattern throws UserFriendlyException 413 naming that type, and the
        /// entity is left unchanged. Matching ignores case and is unanchored unless the pattern
        /// anchors itself; for example, ^\d+$ rejects 12a. Items with a null pattern are accepted
        /// unchecked.
        /// </summary>
        public async Task<Result<GlabUserEntity>> AddAdditionalInfoAsync(GlabUserEntity entity, AddAdditionalInfoToGlabUserArgs args)
        {
            var additionalInfo = args.AdditionalInfo.Select(x =>
            {
                if (x.ValidationRegex != null)
                {
                    var valueValidation = System.Text.RegularExpressions.Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    if (!valueValidation)
                    {
                        throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:413", x.AdditionalInfoTypeName], "ErrorCode:Adminpanel:413", null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                    }
                }
                

                // The owner id is taken from args.GlabUserId, not from entity.Id.
                return GlabUserAdditionalInfoValueObject.Create(args.GlabUserId, x.AdditionalInfoTypeId, x.AdditionalInfoTypeName, x.AdditionalInfoValue, x.ValidationRegex, x.Obligatoriness);
            }).ToList();

            entity.AddGlabUserAdditionalInfoList(additionalInfo);

            return Result.Ok(await GlabUserRepository.UpdateAsync(entity));
        }

        /// <summary>
        /// All the update work happens in the repository call, and this returns Ok whenever that
        /// call does not throw.
        /// </summary>
        public async Task<Result> UpdateAdditionalInfoAsync(Guid glabUserId, Args.AdditionalInfo.UpdateAdditionalInfoValueObjectArgs args)
        {
            await GlabUserRepository.GlabUserAdditionalInfoUpdateAsync(glabUserId,args);
            return Result.Ok();
        }

        /// <summary>
        /// Clears the additional info on the in-memory entity only and awaits nothing, so the
        /// removal reaches storage only if the caller saves the entity.
        /// </summary>
        public async Task RemoveAdditionalInfoAsync(GlabUserEntity entity)
        {
            entity.RemoveGlabUserAdditionalInfo();
        }

        /// <summary>
        /// Reports whether another user already holds the code. A null or blank code returns false,
        /// so it never counts as a clash, and the entity's own id is excluded. Lookup errors are
        /// logged and rethrown with the original stack trace.
        /// </summary>
        public async Task<bool> CheckIfCodeIsNotUnique(Guid entityId, string code)
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return false;
            }

            try
            {
                var existingEntity = await GlabUserRepository.FindAsync(x => x.Code == code && x.Id != entityId);
                return existingEntity != null;
            }
            catch (Exception ex)
            {
                Logger.LogError($"Error checking code uniqueness: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Assigns and saves the code without checking uniqueness; CheckIfCodeIsNotUnique is the
        /// separate check for that.
        /// </summary>
        public async Task<Result<GlabUserEntity>> UpdateCodeAsync(GlabUserEntity entity, string code)
        {
            entity.Code = code;
            await GlabUserRepository.UpdateAsync(entity);
            return Result.Ok(entity);
        }

        /// <summary>
        /// Works like UpdateUserNameAsync: a null entity or a blank password returns a failed
        /// Result, and repository exceptions are logged and returned as failures. On success it
        /// logs the user name, not the password.
        /// </summary>
        public async Task<Result<GlabUserEntity>> ResetPasswordAsync(GlabUserEntity entity, string newPassword)
        {
            if (entity == null)
            {
                return Result.Fail("Entity cannot be null");
            }
            if (string.IsNullOrWhiteSpace(newPassword))
            {
                return Result.Fail("Password cannot be empty");
            }

            try
            {
                entity.Password = newPassword;
                await GlabUserRepository.UpdateAsync(entity);
                Logger.LogInformation($"Password reset successfully for user: {entity.UserName}");
                return Result.Ok(entity);
            }
            catch (Exception ex)
            {
                Logger.LogError($"Error resetting password: {ex.Message}");
                return Result.Fail($"Failed to reset password: {ex.Message}");
            }
        }

        /// <summary>
        /// Uses the same lower-and-trim comparison as the code lookup, applied to user names, so '
        /// Admin ' matches 'admin'. A miss returns a failed Result.
        /// </summary>
        public async Task<Result<GlabUserEntity>> GetGlabUserByUserNameAsync(string username, CancellationToken cancellationToken = default)
        {
            var glabUser = await GlabUserRepository
                .FirstOrDefaultAsync(
                    x => string.Equals(
                        x.UserName.ToLower().Trim(),
                        username.ToLower().Trim()
                    ),
                    cancellationToken: cancellationToken
                );

            if (glabUser == null) return Result.Fail("Glab User username does not exist");

            return Result.Ok(glabUser);
        }
        /// <summary>
        /// Excludes the given id, so a user never clashes with itself. UpdateAsync relies on this
        /// and on the public user name check below.
        /// </summary>
        private async Task<bool> CheckIfEmailIsNotUnique(Guid id, string email)
        {
            return await GlabUserRepository.AnyAsync(x => x.Email == email && x.Id != id);
        }

        public async Task<bool> CheckIfUserNameIsNotUnique(Guid id, string username)
        {
            return await GlabUserRepository.AnyAsync(x => x.UserName == username && x.Id != id);
        }
        /// <summary>
        /// A null tenant id is sent as Guid.Empty in the event. The log line only marks that the
        /// event was handed to the bus, and with onUnitOfWorkComplete its handlers may not have run
        /// yet.
        /// </summary>
        private async Task PublishAttachementUpdatedEventAsync(Guid? tenantId, List<string> oldAttachements, List<string> newAttachements)
        {

            await LocalEventBus.PublishAsync(
                new AttachementUpdatedEto
                {
                    TenantId = tenantId ?? Guid.Empty,
                    OldAttachementList = oldAttachements,
                    NewAttachementList = newAttachements
                },
                onUnitOfWorkComplete: true
            );
            Logger.LogInformation("AttachementUpdated Event In AdminPanel Module Published");
        }
    }
}
