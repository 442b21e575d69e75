/*
 * Coordinates doctor persistence over IDoctorRepository and returns FluentResults results.
 * Duplicate email, username and code are reported as failures through localized message 410
 * instead of as exceptions. Create and the full update check uniqueness before writing; most other
 * methods change the entity through its internal setters and then save it with UpdateAsync. Query
 * helpers build filtered or no-tracking IQueryable reads, and additional info is checked against
 * each item's own regex before it replaces the doctor's list.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.Doctor;
using gardenor.lims.adminpanel.Args.DoctorArgs;
using gardenor.lims.adminpanel.Localization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.Doctor;
public class DoctorManager(
       IDoctorRepository doctorRepository,
       IStringLocalizer<adminpanelResource> localizer,
       IDistributedEventBus distributedEventBus,
       ICurrentUser currentUser) : DomainService, IDoctorManager, ITransientDependency
{
    private IDoctorRepository DoctorRepository = doctorRepository;
    private IStringLocalizer<adminpanelResource> Localizer = localizer;
    private IDistributedEventBus DistributedEventBus = distributedEventBus;
    private ICurrentUser CurrentUser = currentUser;

    /// <summary>
    /// Checks run in the order email, username, code and stop at the first clash. A blank email or
    /// username is skipped, but code is always checked. Matching is exact string equality, so "Dr1"
    /// and "dr1" are not treated as duplicates here.
    /// </summary>
    public async Task<Result<DoctorEntity>> CreateAsync(DoctorEntity entity)
    {
        if (!string.IsNullOrWhiteSpace(entity.Email) && await DoctorRepository.AnyAsync(x => x.Email == entity.Email))
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Doctor", $"Email:{entity.Email}"]);
        }

        if (!string.IsNullOrWhiteSpace(entity.UserName) && await DoctorRepository.AnyAsync(x => x.UserName == entity.UserName))
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Doctor", $"Username: {entity.UserName}"]);
        }

        if (await DoctorRepository.AnyAsync(x => x.Code == entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Doctor", $"Code: {entity.Code}"]);
        }

        return Result.Ok(await DoctorRepository.InsertAsync(entity));
    }



    /// <summary>
    /// WhereIf adds each predicate only when its argument is present, and all added predicates
    /// combine with AND. Text filters trim and lowercase both sides and match substrings, so Code "
    /// ab " finds a doctor whose code is "XABY". An empty Ids or UserIds list adds no filter rather
    /// than matching nothing. The query is returned without being executed.
    /// </summary>
    public async Task<Result<IQueryable<DoctorEntity>>> CreateFilteredQuery(DoctorCreateFilteredQueryArgs args)
    {
        var filteredQuery = (await DoctorRepository.GetQueryableAsync())
            .WhereIf(args.Ids is not null && args.Ids.Any(), x => args.Ids!.Contains(x.Id))
            .WhereIf(args.UserIds != null && args.UserIds.Any(), x => x.UserId != null && args.UserIds!.Contains(x.UserId.Value))
            .WhereIf(!string.IsNullOrWhiteSpace(args.UserName), x => x.UserName.Trim().ToLower().Contains(args.UserName!.Trim().ToLower()))
            .WhereIf(!string.IsNullOrWhiteSpace(args.Code), x => x.Code.Trim().ToLower().Contains(args.Code!.Trim().ToLower()))
            .WhereIf(!string.IsNullOrWhiteSpace(args.Email), x => x.Email!.Trim().ToLower().Contains(args.Email!.Trim().ToLower()))
            .WhereIf(!string.IsNullOrWhiteSpace(args.Name), x => !string.IsNullOrWhiteSpace(x.Name) && x.Name.Trim().ToLower().Contains(args.Name.Trim().ToLower()))
            .WhereIf(args.IsActive.HasValue, x => x.IsActive == args.IsActive)
            .WhereIf(!string.IsNullOrWhiteSpace(args.PhoneNumber), x => !string.IsNullOrWhiteSpace(x.PhoneNumber) && x.PhoneNumber.Trim().ToLower().Contains(args.PhoneNumber!.Trim().ToLower()));

        return Result.Ok(filteredQuery);
    }

    public async Task<Result<DoctorEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await DoctorRepository.GetAsync(id));
    }

    public async Task<IQueryable<DoctorEntity>> GetQueryableAsync()
    {
        return await DoctorRepository.GetQueryableAsync();
    }

    /// <summary>
    /// Unlike GetDoctorByCodeAsync, there is no null check; the possibly null entity is converted
    /// implicitly into the Result.
    /// </summary>
    public async Task<Result<DoctorEntity>> GetDoctorByUserIdAsync(Guid userId)
    {
        return await DoctorRepository.FirstOrDefaultAsync(x => x.UserId == userId);
    }

    public async Task<Result<DoctorEntity>> GetDoctorByCodeAsync(string code)
    {
        // Code lookup here is trimmed and case-insensitive, looser than the exact match used by
        // the uniqueness checks.
        var doctor = await DoctorRepository.FirstOrDefaultAsync(x => string.Equals(x.Code.ToLower().Trim(), code.ToLower().Trim()));
        if (doctor == null)
            return Result.Fail("Doctor code does not exist");

        return Result.Ok(doctor);
    }

    public async Task<Result<DoctorEntity>> UpdateLastLoginDateAsync(DoctorEntity entity, DateTime lastLoginDate)
    {
        entity.UpdateLastLoginDate(lastLoginDate);
        await DoctorRepository.UpdateAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// With isGlabUpdate null or false, uniqueness is checked and the full field set is written.
    /// With true, only name, email, password, phone number and note change, and no uniqueness check
    /// runs.
    /// </summary>
    public async Task<Result<DoctorEntity>> UpdateAsync(DoctorEntity entity, UpdateDoctorArgs args, bool? isGlabUpdate = false)
    {
        if (isGlabUpdate == null || isGlabUpdate == false)
        {
            var isNewEmailNotUnique = !string.IsNullOrWhiteSpace(args.Email) && await CheckIfEmailIsNotUnique(entity.Id, args.Email);
            if (isNewEmailNotUnique)
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Doctor", $"Email:{args.Email}"]);
            }

            var isNewUserNameNotUnique = !string.IsNullOrWhiteSpace(args.UserName) && await CheckIfUserNameIsNotUnique(entity.Id, args.UserName);
            if (isNewUserNameNotUnique)
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Doctor", $"Username: {args.UserName}"]);
            }

            var isNewCodeNotUnique = !string.IsNullOrWhiteSpace(args.Code) && await CheckIfCodeIsNotUnique(entity.Id, args.Code);
            if (isNewCodeNotUnique)
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Doctor", $"Code: {args.Code}"]);
            }

            // Fields using ?? keep their old value when the argument is null. IsActive, the
            // images, LockoutEnabled and the financial disclosure fields are overwritten as given,
            // so a null SignatureImage clears it.
            entity.UserName = args.UserName ?? entity.UserName;
            entity.Code = args.Code ?? entity.Code;
            entity.SurName = args.SurName ?? entity.SurName;
            entity.IsActive = args.IsActive;
            entity.SignatureImage = args.SignatureImage;
            entity.UserPhoto = args.UserPhoto;
            entity.LockoutEnabled = args.LockoutEnabled;
            entity.MedicalLicenseNumber = args.MedicalLicenseNumber ?? entity.MedicalLicenseNumber;
            entity.AddressLine = args.AddressLine ?? entity.AddressLine;
            entity.FinancialDisclosureType = args.FinancialDisclosureType;
            entity.FinancialDisclosureValue = args.FinancialDisclosureValue;
            entity.PatientDiscount = args.PatientDiscount ?? entity.PatientDiscount;
            // The address is rebuilt from the region arguments each time, so omitting RegionId
            // removes the existing address.
            entity.AddOrUpdateAdress(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName);
        }
        
        entity.Name = args.Name ?? entity.Name;
        entity.Email = args.Email ?? entity.Email;
        entity.Password = args.Password ?? entity.Password;
        entity.PhoneNumber = args.PhoneNumber ?? entity.PhoneNumber;
        entity.Note = args.Note ?? entity.Note;

        await DoctorRepository.UpdateAsync(entity);
        return Result.Ok(entity);
    }

    public async Task DeleteAsync(Guid id)
    {
        await DoctorRepository.DeleteAsync(id);
    }

    public async Task<Result<DoctorEntity>> FirstOrDefaultAsync(Expression<Func<DoctorEntity, bool>> predicate)
    {
        return Result.Ok(await DoctorRepository.FirstOrDefaultAsync(predicate));
    }

    /// <summary>
    /// Returns early without saving when the state already matches, so the repository is called
    /// only on a real change.
    /// </summary>
    public async Task<Result<DoctorEntity>> ToggleUserActivationAsync(DoctorEntity entity, bool isActive)
    {
        if (entity.IsActive == isActive)
        {
            return Result.Ok(entity);
        }

        entity.IsActive = isActive;

        await DoctorRepository.UpdateAsync(entity);

        return Result.Ok(entity);
    }

    /// <summary>
    /// A blank code is reported as unique. The doctor's own id is excluded, so an update that keeps
    /// its code does not clash with itself.
    /// </summary>
    public async Task<bool> CheckIfCodeIsNotUnique(Guid id, string code)
    {
        if (string.IsNullOrWhiteSpace(code))
            return false;

        return await DoctorRepository.AnyAsync(x =>
            x.Code == code
            && x.Id != id
        );
    }

    public async Task<Result<DoctorEntity>> AddAdditionalInfoAsync(DoctorEntity entity, AddAdditionalInfoToDoctorArgs args)
    {
        // Select is lazy, but ToList runs it fully before the entity is touched. A failed regex
        // therefore throws UserFriendlyException with code 413 and leaves the existing list
        // unchanged.
        var additionalInfo = args.AdditionalInfo.Select(x =>
        {
            if (x.ValidationRegex is not null)
            {
                // IsMatch searches anywhere in the value unless the stored pattern is anchored, so
                // a pattern "\d+" accepts "a1".
                var isValid = Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, RegexOptions.IgnoreCase);

                if (!isValid)
                {
                    throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:413", x.AdditionalInfoTypeName], "ErrorCode:Adminpanel:413");
                }
            }

            return DoctorAdditionalInfoValueObject.Create(args.DoctorId, x.AdditionalInfoTypeId, x.AdditionalInfoTypeName, x.AdditionalInfoValue, x.ValidationRegex, x.Obligatoriness);
        }).ToList();

        // Replaces the whole list with the checked items, so any info not included in args is
        // dropped.
        entity.AddDoctorAdditionalInfoList(additionalInfo);

        return Result.Ok(await DoctorRepository.UpdateAsync(entity));
    }

    public async Task<Result> UpdateAdditionalInfoAsync(Guid doctorId, UpdateAdditionalInfoValueObjectArgs args)
    {
        await DoctorRepository.UpdateDoctorAdditionalInfoAsync(doctorId, args);

        return Result.Ok();
    }

    /// <summary>
    /// Only clears the list in memory; no repository call is made here, so the change is saved only
    /// if the caller persists the entity.
    /// </summary>
    public async Task RemoveAdditionalInfoAsync(DoctorEntity entity)
    {
        entity.RemoveDoctorAdditionalInfo();
    }

    public async Task<Result<List<Guid>>> GetDoctorGlabUsersIdsListAsync(Guid id)
    {
        // Reads without tracking and flattens the doctor's glab users to their ids; an unknown
        // doctor id yields an empty list rather than a failure.
        var usersIds = await (await DoctorRepository.GetQueryableAsync()).AsNoTracking().Where(r => r.Id == id).SelectMany(r => r.GlabUsers.Select(x => x.GlabUserId)).ToListAsync();

        return Result.Ok(usersIds ?? Enumerable.Empty<Guid>().ToList());
    }

    public async Task<Result<List<Guid>>> GetDoctorSpecialtiesIdsListAsync(Guid id)
    {
        // Same projection as above, for specialty ids.
        var specialtieIds = await (await DoctorRepository.GetQueryableAsync()).AsNoTracking().Where(r => r.Id == id).SelectMany(r => r.Specialties.Select(x => x.SpecialtyId)).ToListAsync();

        return Result.Ok(specialtieIds ?? Enumerable.Empty<Guid>().ToList());
    }

    public async Task<Result<DoctorEntity>> UpdateCodeAsync(DoctorEntity entity, string code)
    {
        entity.Code = code;
        await DoctorRepository.UpdateAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<DoctorEntity>> UpdateDoctorUserAsync(DoctorEntity entity, Guid userId, string username, string email)
    {
        entity.UserId = userId;
        entity.UserName = username;
        entity.Email = email;
        await DoctorRepository.UpdateAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Assigns the same three fields as UpdateDoctorUserAsync but does not save, leaving
    /// persistence to the caller.
    /// </summary>
    public DoctorEntity SetDoctorUserInfo(DoctorEntity entity, Guid userId, string username, string email)
    {
        entity.UserId = userId;
        entity.UserName = username;
        entity.Email = email;
        return entity;
    }

    public async Task<Result> UpdateDoctorAddressAsync(UpdateDoctorAddressArgs args)
    {
        await DoctorRepository.UpdateDoctorAddressAsync(args);

        return Result.Ok();
    }

    /// <summary>
    /// This check and the ones below exclude the given id, so a doctor keeping its own value is not
    /// reported as a duplicate.
    /// </summary>
    private async Task<bool> CheckIfEmailIsNotUnique(Guid id, string email)
    {
        return await DoctorRepository.AnyAsync(x =>
            x.Email == email
            && x.Id != id
        );
    }

    private async Task<bool> CheckIfUserNameIsNotUnique(Guid id, string username)
    {
        return await DoctorRepository.AnyAsync(x =>
            x.UserName == username
            && x.Id != id
        );
    }

    private async Task<bool> CheckIfMedicalLicenseNumberIsNotUnique(Guid id, string medicalLicenseNumber)
    {
        return await DoctorRepository.AnyAsync(x =>
            x.MedicalLicenseNumber == medicalLicenseNumber
            && x.Id != id
        );
    }
}
