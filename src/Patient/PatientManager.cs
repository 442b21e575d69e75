/*
 * Domain service that wraps the patient repository with uniqueness rules, lookups and field-level
 * updates, reporting most outcomes as FluentResults Result values. Creation and update both reject
 * a username, email or code already held by another patient, but creation returns a failed Result
 * while update throws BusinessException. Nationality, identity type, title and address data copied
 * onto patients is rewritten either through dedicated repository calls or, for deletes, by loading
 * the patients that reference an id and clearing it. Some methods only change the entity in memory
 * and leave saving to the caller.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.PatientArgs;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.Organization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.Patient
{
    public class PatientManager : DomainService, IPatientManager
    {
        private readonly IPatientRepository PatientRepository;
        private readonly IDistributedEventBus DistributedEventBus;
        private IStringLocalizer<adminpanelResource> Localizer;
        private readonly ICurrentUser CurrentUser;

        public PatientManager(IPatientRepository patientRepository, IDistributedEventBus distributedEventBus,
      IStringLocalizer<adminpanelResource> localizer, ICurrentUser currentUser)
        {
            DistributedEventBus = distributedEventBus;
            PatientRepository = patientRepository;
            CurrentUser = currentUser;
            Localizer = localizer;
        }

        public async Task<Result<PatientEntity>> CreateAsync(PatientEntity entity)
        {

            // Uniqueness is checked in the order username, email, code. The first clash ends the
            // method with a failed Result, and nothing is inserted.
            if (await PatientRepository.AnyAsync(x => x.UserName == entity.UserName))
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410",
                    "Patient", "Username: " + entity.UserName]);
            }
            // A blank email skips its check, so several patients can be stored without an email.
            if (!string.IsNullOrWhiteSpace(entity.Email)
                && await PatientRepository.AnyAsync(x => x.Email == entity.Email))
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410",
                "Patient", "Email:" + entity.Email]);
            }
            if (await PatientRepository.AnyAsync(x => x.Code == entity.Code))
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410",
                "Patient", "Code: " + entity.Code]);
            }

            PatientEntity createdEntity = await PatientRepository.InsertAsync(entity);

            return Result.Ok(createdEntity);
        }

        public async Task<Result<PatientEntity>> GetAsync(Guid id)
        {
            // ABP's predicate-based GetAsync throws EntityNotFoundException when nothing matches,
            // so a missing id never reaches the Ok result.
            PatientEntity entity = await PatientRepository.GetAsync(x => x.Id == id);

            return Result.Ok(entity);
        }

        public async Task<Result<IQueryable<PatientEntity>>> CreateFilteredQuery(PatientCreateFilteredQueryArgs args)
        {
            return Result.Ok(await PatientRepository.GetQueryableAsync());
        }

        public async Task<IQueryable<PatientEntity>> GetQueryableAsync()
        {
            return await PatientRepository.GetQueryableAsync();
        }

        public async Task<Result<PatientEntity>> GetPatientByUserIdAsync(Guid userId)
        {
            // The entity is converted implicitly into a successful Result. As a result, no match
            // gives Ok with a null value, unlike GetPatientByCodeAsync.
            return await PatientRepository.FirstOrDefaultAsync(x => x.UserId == userId);
        }

        public async Task<Result<PatientEntity>> GetPatientByCodeAsync(string code)
        {
            // Both sides are lowercased and trimmed, so the argument " AB12 " finds a stored
            // "ab12".
            var patient = await PatientRepository.FirstOrDefaultAsync(x => string.Equals(x.Code.ToLower().Trim(), code.ToLower().Trim()));

            // Unlike the other failures in this class, this message is a fixed string, not a
            // localized resource.
            if (patient == null) return Result.Fail("Patient code does not exist");
            return Result.Ok(patient);
        }
        public async Task<Result<PatientEntity>> UpdateLastLoginDateAsync(PatientEntity entity, DateTime lastLoginDate)
        {
            entity.UpdateLastLoginDate(lastLoginDate);
            await PatientRepository.UpdateAsync(entity);
            return Result.Ok(entity);
        }

        public async Task<Result<PatientEntity>> UpdateAsync(PatientEntity entity, UpdatePatientArgs patientArgs)
        {
            // The checks run in the order email, username, code. Each is skipped when the new
            // value is blank, and each ignores this patient's own row, so keeping one's current
            // email passes. A clash throws instead of returning a failed Result.
            if (await CheckIfEmailIsNotUnique(entity.Id, patientArgs.Email))
            {
                throw new BusinessException("ErrorCode:Adminpanel:410",
                    Localizer["ErrorCode:Adminpanel:410", "Patient", "Email:" + patientArgs.Email]);
            }
            if (await CheckIfUserNameIsNotUnique(entity.Id, patientArgs.UserName))
            {
                throw new BusinessException("ErrorCode:Adminpanel:410",
                    Localizer["ErrorCode:Adminpanel:410", "Patient", "Username: " + patientArgs.UserName]);
            }
            if (await CheckIfCodeIsNotUnique(entity.Id, patientArgs.Code))
            {
                throw new BusinessException("ErrorCode:Adminpanel:410",
                    Localizer["ErrorCode:Adminpanel:410", "Patient", "Code: " + patientArgs.Code]);
            }

            // Most fields use ?? so a null in the args keeps the stored value. An empty string is
            // not null and overwrites it: Email "" passes the blank-skipping check and replaces
            // the stored email.
            entity.Code = patientArgs.Code ?? entity.Code;
            entity.UserName = patientArgs.UserName ?? entity.UserName;
            entity.Email = patientArgs.Email ?? entity.Email;
            // These four fields are copied unconditionally. A null UserPhoto or SignatureImage
            // clears the stored image, and IsActive and LockoutEnabled always take the args value.
            entity.IsActive = patientArgs.IsActive;
            entity.UserPhoto = patientArgs.UserPhoto;
            entity.SignatureImage = patientArgs.SignatureImage;
            entity.LockoutEnabled = patientArgs.LockoutEnabled;
            entity.Height = patientArgs.Height ?? entity.Height;
            entity.Weight = patientArgs.Weight ?? entity.Weight;
            entity.BloodGroup = patientArgs.BloodGroup ?? entity.BloodGroup;


            // These helpers receive the raw args values with no null fallback in this method; how
            // nulls are treated is decided inside the entity.
            entity.UpdateAdress(patientArgs.RegionId, patientArgs.RegionName, patientArgs.CityName, patientArgs.StateName, patientArgs.CountryName);
            entity.UpdateIdentityType(patientArgs.IdentityTypeId, patientArgs.IdentityTypeName, patientArgs.IdentityTypeValue);
            entity.UpdateNationality(patientArgs.NationalityId, patientArgs.NationalityName);

            entity.Password = patientArgs.Password ?? entity.Password;
            entity.GivenName = patientArgs.GivenName ?? entity.GivenName;
            entity.LastName = patientArgs.LastName ?? entity.LastName;
            entity.MiddleName = patientArgs.MiddleName ?? entity.MiddleName;
            entity.PhoneNumber = patientArgs.PhoneNumber ?? entity.PhoneNumber;
            entity.DateOfBirth = patientArgs.DateOfBirth ?? entity.DateOfBirth;
            entity.Gender = patientArgs.Gender ?? entity.Gender;
            entity.AddressLine = patientArgs.AddressLine ?? entity.AddressLine;
            entity.UpdateTitle(patientArgs.TitleId, patientArgs.TitleName);

            await PatientRepository.UpdateAsync(entity);

            return Result.Ok(entity);
        }
        public async Task<Result<PatientEntity>> UpdateCodeAsync(PatientEntity entity, string code)
        {
            // The new code is written without the uniqueness check that UpdateAsync runs.
            // CheckIfCodeIsNotUnique is public and can be called beforehand.
            entity.Code = code;
            await PatientRepository.UpdateAsync(entity);
            return Result.Ok(entity);
        }

        public async Task<Result<PatientEntity>> UpdatePatientUserAsync(PatientEntity entity, Guid userId, string username, string email)
        {
            // Links the patient to a user and replaces username and email with the given values,
            // then saves.
            entity.UserId = userId;
            entity.UserName = username;
            entity.Email = email;
            await PatientRepository.UpdateAsync(entity);
            return Result.Ok(entity);
        }
        public PatientEntity SetPatientUser(PatientEntity entity, Guid userId, string username, string email)
        {
            // Makes the same assignments as UpdatePatientUserAsync but saves nothing; the caller
            // must persist the returned entity.
            entity.UserId = userId;
            entity.UserName = username;
            entity.Email = email;
            return entity;
        }

        public async Task<Result<PatientEntity>> ToggleUserActivationAsync(PatientEntity entity, bool isActive)
        {
            // When the flag already matches, the repository write is skipped and the unchanged
            // entity is returned.
            if (entity.IsActive == isActive)
            {
                return Result.Ok(entity);
            }

            entity.IsActive = isActive;
            await PatientRepository.UpdateAsync(entity);

            return Result.Ok(entity);
        }
        public async Task<Result<PatientEntity>> FirstOrDefaultAsync(System.Linq.Expressions.Expression<Func<PatientEntity, bool>> predicate)
        {
            // No match yields Ok with a null value, so callers must check Value rather than
            // IsSuccess.
            var entity = await PatientRepository.FirstOrDefaultAsync(predicate);

            return Result.Ok(entity);
        }
        public async Task DeleteAsync(Guid id)
        {
            await PatientRepository.DeleteAsync(id);
        }
        public async Task<Result> DeleteManyAsync(List<Guid> ids)
        {
            // Fails only when none of the ids exist. For ids {A, B} with only A stored, the check
            // passes and both ids go to DeleteManyAsync. An empty list always fails, with an empty
            // id list in the message.
            if (!await PatientRepository.AnyAsync(a => ids.Contains(a.Id))) return Result.Fail(
                    Localizer["ErrorCode:Adminpanel:414",
                    "Patient", string.Join(",", ids.Select(guid => guid.ToString()))]);

            await PatientRepository.DeleteManyAsync(ids);
            return Result.Ok();
        }

        public async Task<Result<PatientEntity>> AddAdditionalInfoAsync(PatientEntity entity, AddAdditionalInfoToPatientArgs args)
        {
            // Each item's value is tested against its own pattern, ignoring case. Regex.IsMatch
            // accepts a match anywhere in the value, so the pattern \d accepts "a1" unless it is
            // anchored with ^ and $.
            var additionalInfo = args.AdditionalInfo.Select(x =>
            {
                if (x.ValidationRegex is not null)
                {
                    var isValid = Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, RegexOptions.IgnoreCase);

                    if (!isValid)
                        throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:413",
                            x.AdditionalInfoTypeName], "ErrorCode:Adminpanel:413");
                }
                // The value objects are keyed by args.PatientId, not by entity.Id.
                return PatientAdditionalInfoValueObject.Create(args.PatientId, x.AdditionalInfoTypeId,
                    x.AdditionalInfoTypeName, x.AdditionalInfoValue, x.ValidationRegex, x.Obligatoriness);
            }).ToList();
            entity.AddPatientAdditionalInfoList(additionalInfo);
            return Result.Ok(await PatientRepository.UpdateAsync(entity));
        }

        public async Task<Result> UpdateAdditionalInfoAsync(Guid patientId, Args.AdditionalInfo.UpdateAdditionalInfoValueObjectArgs args)
        {
            await PatientRepository.UpdatePatientAdditionalInfoAsync(patientId, args);
            return Result.Ok();
        }

        public async Task RemoveAdditionalInfoAsync(PatientEntity entity)
        {
            // Only the in-memory entity changes; nothing in this method saves it.
            entity.RemovePatientAdditionalInfo();
        }

        public async Task<Result> UpdatePatientAddressAsync(UpdatePatientAdressArgs args)
        {
            // Any exception from the repository becomes a failed Result that carries only its
            // message. The nationality, identity type and title update methods below follow the
            // same pattern.
            try
            {
                await PatientRepository.UpdatePatientAddressAsync(args);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> UpdatePatientNationalityAsync(Guid nationalityId, string nationalityName)
        {
            try
            {
                await PatientRepository.UpdatePatientNationalityAsync(nationalityId, nationalityName);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> UpdatePatientIdentityTypeAsync(Guid identityTypeId, string identityTypeName)
        {
            try
            {
                await PatientRepository.UpdatePatientIdentityTypeAsync(identityTypeId, identityTypeName);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }
        public async Task<Result> DeletePatientNationalityAsync(Guid nationalityId)
        {
            // Loads every patient whose nationality has this id, clears it and saves them all in
            // one UpdateManyAsync call; with no matches, an empty list is passed. Unlike the
            // update methods, exceptions propagate here.
            var entities = await (await PatientRepository.GetQueryableAsync()).Where(x => x.Nationality != null && x.Nationality.NationalityId == nationalityId).ToListAsync();
            foreach (var entity in entities)
            {
                entity.Nationality = null;
            }
            await PatientRepository.UpdateManyAsync(entities);
            return Result.Ok();
        }

        public async Task<Result> DeletePatientIdentityTypeAsync(Guid identityTypeId)
        {
            // Performs the same load, clear and save pass as DeletePatientNationalityAsync, for
            // identity type.
            var entities = await (await PatientRepository.GetQueryableAsync()).Where(x => x.IdentityType != null && x.IdentityType.IdentityTypeId == identityTypeId).ToListAsync();
            foreach (var entity in entities)
            {
                entity.IdentityType = null;
            }
            await PatientRepository.UpdateManyAsync(entities);
            return Result.Ok();
        }

        public async Task<Result> UpdatePatientTitleAsync(Guid titleId, string titleName)
        {
            try
            {
                await PatientRepository.UpdatePatientTitleAsync(titleId, titleName);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        public async Task<Result> DeletePatientTitleAsync(Guid titleId)
        {
            // Performs the same load, clear and save pass, for title.
            var entities = await (await PatientRepository.GetQueryableAsync()).Where(x => x.Title != null && x.Title.TitleId == titleId).ToListAsync();
            foreach (var entity in entities)
            {
                entity.Title = null;
            }
            await PatientRepository.UpdateManyAsync(entities);
            return Result.Ok();
        }


        public async Task<bool> CheckIfCodeIsNotUnique(Guid id, string code)
        {
            // A blank code counts as unique, and the patient's own row is excluded. Patient P
            // keeping code C gets false, while another patient already holding C gives true.
            if (string.IsNullOrWhiteSpace(code)) return false;
            return await PatientRepository.AnyAsync(x => x.Code == code && x.Id != id);
        }

        /// <summary>
        /// Email and username checks follow the same rule as the code check: blank values never
        /// count as duplicates, and the patient's own row is ignored.
        /// </summary>
        private async Task<bool> CheckIfEmailIsNotUnique(Guid id, string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return false;
            return await PatientRepository.AnyAsync(x => x.Email == email && x.Id != id);
        }
        private async Task<bool> CheckIfUserNameIsNotUnique(Guid id, string username)
        {
            if (string.IsNullOrWhiteSpace(username)) return false;
            return await PatientRepository.AnyAsync(x => x.UserName == username && x.Id != id);
        }
        private List<string> NormalizeStringList(List<string> list)
        {
            // Lowercases and trims each entry, so [" Ab "] becomes ["ab"]. A null entry throws
            // NullReferenceException.
            return list.Select(x => x.ToLower().Trim()).ToList();
        }
    }
}
