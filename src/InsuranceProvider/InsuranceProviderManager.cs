/*
 * Manages insurance provider entities: it reads and filters them through the repository, and
 * creates, updates, deletes, activates or deactivates them while appending an audit log entry to
 * the entity for each change. Create, update and delete publish a local event after the repository
 * call. Validation failures mostly come back as failed FluentResults, but the address, category
 * and additional-info checks throw instead. UpdateAsync runs in a fixed order, logging changes
 * before copying properties, because the logs compare stored values against the incoming
 * arguments. Several methods save without autoSave or only change the entity in memory.
 */
using AutoMapper;
using FluentResults;
using gardenor.lims.adminpanel.AdditionalInfo;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalEventArgs.InsuranceProvider;
using JetBrains.Annotations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.AutoMapper;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.DynamicProxy;
using Volo.Abp.Emailing;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Guids;
using Volo.Abp.Identity;
using Volo.Abp.PermissionManagement;
using Volo.Abp.PermissionManagement.Identity;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.InsuranceProvider;

/// <summary>
/// Domain service behind IInsuranceProviderManager. The four injected services are kept in
/// read-only fields, while CurrentTenant and Logger come from the DomainService base class.
/// </summary>
public class InsuranceProviderManager(IInsuranceProviderRepository repository
    , IStringLocalizer<adminpanelResource> localizer
    , ILocalEventBus localEventBus
    , ICurrentUser currentUser)
    : DomainService, IInsuranceProviderManager
{
    private readonly IInsuranceProviderRepository InsuranceProviderRepository = repository;
    private readonly IStringLocalizer<adminpanelResource> Localizer = localizer;
    private readonly ILocalEventBus LocalEventBus = localEventBus;
    private readonly ICurrentUser CurrentUser = currentUser;

    /// <summary>
    /// ABP's repository GetAsync throws when no entity has the id. That exception, like any other,
    /// is turned into a failed Result carrying only its message, so callers never see an exception
    /// from this method.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> GetAsync(Guid id)
    {
        try
        {
            return Result.Ok(await InsuranceProviderRepository.GetAsync(id));
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }
    /// <summary>
    /// Builds a query without running it, and always returns Ok. The filters combine with AND. Name
    /// and Code are case-insensitive substring matches after trimming both sides, so Name " acme "
    /// matches a stored "ACME Health". A null filter is skipped, while an empty string matches
    /// every row. The Ids filter applies only to a non-empty list, so an empty list returns
    /// everything rather than nothing.
    /// </summary>
    public async Task<Result<IQueryable<InsuranceProviderEntity>>> CreateFilteredQuery(InsuranceProviderCreateFilteredQueryArgs args)
    {
        IQueryable<InsuranceProviderEntity> filteredQuery = (await InsuranceProviderRepository.GetQueryableAsync())
            .WhereIf(args.Name != null, r => r.Name.Trim().ToLower().Contains(args.Name.Trim().ToLower()))
            .WhereIf(args.Code != null, r => r.Code.Trim().ToLower().Contains(args.Code.Trim().ToLower()))
            .WhereIf(args.Ids != null && args.Ids.Count > 0, r => args.Ids!.Contains(r.Id));
        return Result.Ok(filteredQuery);
    }
    public async Task<IQueryable<InsuranceProviderEntity>> GetQueryableAsync()
    {
        return await InsuranceProviderRepository.GetQueryableAsync();
    }

    /// <summary>
    /// No match is not a failure here. The null from FirstOrDefaultAsync converts implicitly into a
    /// successful Result whose Value is null, unlike GetInsuranceProviderByCodeAsync below.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> GetInsuranceProviderByUserIdAsync(Guid userId)
    {
        return await InsuranceProviderRepository.FirstOrDefaultAsync(x => x.UserId == userId);
    }

    public async Task<Result<InsuranceProviderEntity>> GetInsuranceProviderByCodeAsync(string code)
    {
        // Both sides are lowercased and trimmed, so " abc " finds a stored "ABC". This differs
        // from IsInsuranceProviderExists, which compares codes as written.
        var insuranceProvider = await InsuranceProviderRepository.FirstOrDefaultAsync(x => string.Equals(x.Code.ToLower().Trim(), code.ToLower().Trim()));
        if (insuranceProvider == null) return Result.Fail("Insurance Provider code does not exist");

        return Result.Ok(insuranceProvider);
    }

    /// <summary>
    /// Checks the code for duplicates, validates the portal login fields, then attaches a creation
    /// log so that the log is inserted together with the entity. autoSave: true writes to the
    /// database before the created event is published, so the event refers to a saved row. With no
    /// signed-in user, the log gets Guid.Empty as creator id and "admin" as creator name.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> CreateAsync(InsuranceProviderEntity entity)
    {
        // Exact equality on Code, so "ABC" and "abc" count as different codes in this check.
        if (await IsInsuranceProviderExists(entity.Code))
        {
            // Localized duplicate message with two format arguments: the type name and the
            // offending code.
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Insurance Provider", $"code '{entity.Code}'"]);
        }

        var validationResult = ValidateForCreate(entity);
        if (validationResult.IsFailed)
            return Result.Fail(validationResult.Errors);

        var insuranceProviderLog = InsuranceProviderLogValueObject.Create(new CreateInsuranceProviderLogArgs
        {
            CreationTime = DateTime.UtcNow,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser?.UserName ?? "admin",
            LogType = LogTypeEnum.Successfully,
            LogAction = InsuranceProviderLogActionEnum.CreateSuccessfully,
            ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.CreateSuccessfully}"],
            InsuranceProviderId = entity.Id,
            InsuranceProviderCode = entity.Code,
            InsuranceProviderName = entity.Name
        });

        entity.AddInsuranceProviderLog(insuranceProviderLog);

        entity = await InsuranceProviderRepository.InsertAsync(entity, autoSave: true);

        await PublishInsuranceProviderCreatedLocalEvent(entity.Id, entity.Code);

        return Result.Ok(entity);
    }

    /// <summary>
    /// isGlabUpdate is nullable, and both null and false take the full path. Only true skips the
    /// code check, the validation, the address and category replacement, and the fields guarded in
    /// UpdateEntityProperties. The repository update passes no autoSave, so the write is left to
    /// the unit of work. The updated event is published either way.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> UpdateAsync(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs args, bool? isGlabUpdate = false)
    {
        if (isGlabUpdate != true)
        {
            // True only when args.Code is set, differs from the current code and already belongs
            // to another provider. A null args.Code means the code is unchanged.
            if (await NotValidInsuranceProviderForUpdate(entity.Code, args.Code))
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Insurance Provider", $"code '{args.Code}'"]);
            }

            var validationResult = ValidateForUpdate(entity, args);
            if (validationResult.IsFailed)
                return Result.Fail(validationResult.Errors);

            // These two can throw ArgumentException from Check.NotNullOrWhiteSpace instead of
            // returning a failed Result. Each adds its own log entry when its value changes.
            entity = UpdateEntityAddress(entity, args);
            entity = UpdateEntityProviderCategory(entity, args);

        }

        // Must run before UpdateEntityProperties. Both log builders read the entity's current
        // values and compare them with args, so after the copy no difference would remain and no
        // change would be logged.
        CreateInsuranceProviderLogs(entity, args);
        CreateInsuranceProviderBooleanPropertiesLogs(entity, args);


        entity = UpdateEntityProperties(entity, args, isGlabUpdate);

        var updatedEntity = await InsuranceProviderRepository.UpdateAsync(entity);

        await PublishInsuranceProviderUpdatedLocalEvent(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// The repository delete is called first. The deletion log is then appended to the same entity
    /// object, and the deleted event carries only the id. Unlike CreateAsync, CreatorName has no
    /// "admin" fallback here.
    /// </summary>
    public async Task DeleteAsync(InsuranceProviderEntity entity)
    {
        await InsuranceProviderRepository.DeleteAsync(entity);

        var insuranceProviderLog = InsuranceProviderLogValueObject.Create(new CreateInsuranceProviderLogArgs
        {
            CreationTime = DateTime.UtcNow,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName,
            LogType = LogTypeEnum.DeletedSuccessfully,
            LogAction = InsuranceProviderLogActionEnum.DeleteSuccessfully,
            ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.DeleteSuccessfully}"],
            InsuranceProviderId = entity.Id,
            InsuranceProviderCode = entity.Code,
            InsuranceProviderName = entity.Name
        });

        entity.AddInsuranceProviderLog(insuranceProviderLog);

        await PublishInsuranceProviderDeletedLocalEvent(entity.Id);
    }

    /// <summary>
    /// Delegates straight to the repository. Any exception becomes a failed Result holding its
    /// message.
    /// </summary>
    public async Task<Result> UpdateInsuranceProviderAddressAsync(UpdateInsuranceProviderAdressArgs args)
    {
        try
        {
            await InsuranceProviderRepository.UpdateInsuranceProviderAddressAsync(args);
            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Idempotent. An already active provider is returned as Ok with no log and no repository call.
    /// autoSave: false leaves the write to the unit of work, and unlike UpdateAsync no local event
    /// is published.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> ActivateInsuranceProvider(InsuranceProviderEntity entity)
    {
        if (!entity.IsActive)
        {
            entity.IsActive = true;

            var insuranceProviderLog = InsuranceProviderLogValueObject.Create(new CreateInsuranceProviderLogArgs
            {
                CreationTime = DateTime.UtcNow,
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName,
                LogType = LogTypeEnum.StateInfo,
                LogAction = InsuranceProviderLogActionEnum.ActivatedSuccessfully,
                ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.ActivatedSuccessfully}"],
                InsuranceProviderId = entity.Id,
                InsuranceProviderCode = entity.Code,
                InsuranceProviderName = entity.Name
            });

            entity.AddInsuranceProviderLog(insuranceProviderLog);

            var updatedEntity = await InsuranceProviderRepository.UpdateAsync(entity, autoSave: false);
            return Result.Ok(updatedEntity);
        }

        return Result.Ok(entity);
    }

    /// <summary>
    /// Mirror of ActivateInsuranceProvider. It acts only when the provider is active, logs the
    /// deactivation, and defers the save to the unit of work.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> DeactivateInsuranceProvider(InsuranceProviderEntity entity)
    {
        if (entity.IsActive)
        {
            entity.IsActive = false;

            var insuranceProviderLog = InsuranceProviderLogValueObject.Create(new CreateInsuranceProviderLogArgs
            {
                CreationTime = DateTime.UtcNow,
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName,
                LogType = LogTypeEnum.StateInfo,
                LogAction = InsuranceProviderLogActionEnum.DeactivatedSuccessfully,
                ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.DeactivatedSuccessfully}"],
                InsuranceProviderId = entity.Id,
                InsuranceProviderCode = entity.Code,
                InsuranceProviderName = entity.Name
            });

            entity.AddInsuranceProviderLog(insuranceProviderLog);

            var updatedEntity = await InsuranceProviderRepository.UpdateAsync(entity, autoSave: false);
            return Result.Ok(updatedEntity);
        }

        return Result.Ok(entity);
    }

    /// <summary>
    /// Returns an untracked, deferred query that flattens the log collection of the provider with
    /// the given id. An unknown id yields an empty sequence, still wrapped in Ok.
    /// </summary>
    public async Task<Result<IQueryable<InsuranceProviderLogValueObject>>> GetLogsListByInsuranceProviderIdAsync(Guid id)
    {
        return Result.Ok((await InsuranceProviderRepository.GetQueryableAsync())
            .AsNoTracking()
            .Where(x => x.Id == id)
            .SelectMany(x => x.InsuranceProviderLogsList));
    }

    /// <summary>
    /// Sets the code and saves immediately. No uniqueness check, log or event happens here.
    /// CheckIfCodeIsNotUnique can be called first when that matters.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> UpdateCodeAsync(InsuranceProviderEntity entity, string code)
    {
        entity.Code = code;

        await InsuranceProviderRepository.UpdateAsync(entity, autoSave: true);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Same assignment as SetInsuranceProviderUser, followed by a repository update without
    /// autoSave, so the unit of work commits it.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> UpdateInsuranceProviderUserAsync(InsuranceProviderEntity entity, Guid userId, string username)
    {
        entity.UserId = userId;

        entity.PortalLoginUserName = username;

        await InsuranceProviderRepository.UpdateAsync(entity);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Changes only the in-memory entity. Nothing is written until some later update or unit of
    /// work saves it.
    /// </summary>
    public InsuranceProviderEntity SetInsuranceProviderUser(InsuranceProviderEntity entity, Guid userId, string username)
    {
        entity.UserId = userId;
        entity.PortalLoginUserName = username;

        return entity;
    }

    /// <summary>
    /// A null or blank code returns false, so it counts as unique. Otherwise any other provider
    /// with exactly this code makes it true. The entity's own id is excluded, so provider A keeping
    /// its code "X" gives false.
    /// </summary>
    public async Task<bool> CheckIfCodeIsNotUnique(Guid id, string code)
    {
        if (string.IsNullOrWhiteSpace(code)) return false;

        return (await InsuranceProviderRepository.AnyAsync(x => x.Code == code && x.Id != id));
    }

    /// <summary>
    /// A predicate that matches nothing still gives Ok, with a null Value.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> FirstOrDefaultAsync(Expression<Func<InsuranceProviderEntity, bool>> predicate)
    {
        return Result.Ok(await InsuranceProviderRepository.FirstOrDefaultAsync(predicate));
    }

    /// <summary>
    /// Each item with a ValidationRegex is checked before anything is added. ToList runs every
    /// check first, so one failure throws UserFriendlyException and leaves the entity unchanged.
    /// The value objects take the provider id and code from args, not from entity. Nothing is saved
    /// here, and the log entry is added even when the list is empty.
    /// </summary>
    public async Task<Result<InsuranceProviderEntity>> AddAdditionalInfoAsync(InsuranceProviderEntity entity, InsuranceProviderAdditionalInfoArgs args)
    {
        List<InsuranceProviderAdditionalInfoValueObject> list = args.AdditionalInfo.Select(x =>
        {
            if (x.ValidationRegex != null)
            {
                // IsMatch succeeds if the pattern matches anywhere in the value unless the pattern
                // is anchored: "\d+" accepts "abc1", while "^\d+$" rejects it.
                bool valid = Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, RegexOptions.IgnoreCase);
                if (!valid)
                {
                    throw new UserFriendlyException(Localizer["ErrorCode:Adminpanel:413", x.AdditionalInfoTypeName], "ErrorCode:Adminpanel:413");
                }
            }

            return InsuranceProviderAdditionalInfoValueObject.Create(args.InsuranceProviderId, args.InsuranceProviderCode, x.AdditionalInfoTypeId, x.AdditionalInfoTypeName, x.AdditionalInfoValue, x.ValidationRegex, x.Obligatoriness);
        }).ToList();

        entity.AddInsuranceProviderAdditionalInfoList(list);

        var insuranceProviderLog = InsuranceProviderLogValueObject.Create(new CreateInsuranceProviderLogArgs
        {
            CreationTime = DateTime.UtcNow,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName,
            LogAction = InsuranceProviderLogActionEnum.AdditionalInfoAdded,
            ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.AdditionalInfoAdded}"],
            LogType = LogTypeEnum.StateInfo,
            InsuranceProviderId = entity.Id,
            InsuranceProviderCode = entity.Code,
            InsuranceProviderName = entity.Name
        });

        entity.AddInsuranceProviderLog(insuranceProviderLog);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Delegates to the repository. No try/catch is used, so exceptions propagate to the caller.
    /// Otherwise the result is always Ok.
    /// </summary>
    public async Task<Result> UpdateAdditionalInfoAsync(Guid InsuranceProviderId, UpdateAdditionalInfoValueObjectArgs args)
    {
        await InsuranceProviderRepository.UpdateInsuranceProviderAdditionalInfoAsync(InsuranceProviderId, args);
        return Result.Ok();
    }

    /// <summary>
    /// The deletion log is written only when there was something to remove. The removal itself
    /// always runs. Nothing is saved here.
    /// </summary>
    public async Task RemoveAdditionalInfoAsync(InsuranceProviderEntity entity)
    {
        if (entity.AdditionalInfo.Count > 0)
        {
            var insuranceProviderLog = InsuranceProviderLogValueObject.Create(new CreateInsuranceProviderLogArgs
            {
                CreationTime = DateTime.UtcNow,
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName,
                LogAction = InsuranceProviderLogActionEnum.AdditionalInfoDeleted,
                ActionDescription = "Insurance Provider Additional Info Deleted",
                LogType = LogTypeEnum.DeletedSuccessfully,
                InsuranceProviderId = entity.Id,
                InsuranceProviderCode = entity.Code,
                InsuranceProviderName = entity.Name
            });

            entity.AddInsuranceProviderLog(insuranceProviderLog);
        }

        entity.RemoveInsuranceProviderAdditionalInfo();
    }

    #region Private Methods

    /// <summary>
    /// Case-sensitive in C# terms; how the database collation compares codes may still decide the
    /// result.
    /// </summary>
    private async Task<bool> IsInsuranceProviderExists(string code)
    {
        return (await InsuranceProviderRepository.AnyAsync(x => x.Code == code));
    }

    /// <summary>
    /// Returns true only when the code is really changing and the new code is taken. A null code or
    /// the provider's current code gives false, so a provider never collides with itself.
    /// </summary>
    private async Task<bool> NotValidInsuranceProviderForUpdate(string entityCode, string code)
    {
        if (code != null && entityCode != code)
            return await IsInsuranceProviderExists(code);
        return false;
    }

    private async Task PublishInsuranceProviderCreatedLocalEvent(Guid id, string code)
    {
        // TenantId falls back to Guid.Empty when there is no current tenant. Subscribers must read
        // Guid.Empty as the host side.
        await LocalEventBus.PublishAsync(new InsuranceProviderCreatedEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            InsuranceProviderId = id,
            InsuranceProviderCode = code
        });

        Logger.LogDebug("Insurance Provider Created Local Event Published");
    }

    private async Task PublishInsuranceProviderUpdatedLocalEvent(InsuranceProviderEntity entity)
    {
        // The linked requirements form fields are null when the provider has no linked form.
        await LocalEventBus.PublishAsync(new InsuranceProviderUpdatedEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            InsuranceProviderId = entity.Id,
            InsuranceProviderCode = entity.Code,
            InsuranceProviderName = entity.Name,
            LinkedRequirementsFormId = entity.LinkedRequirementsForm?.LinkedRequirementsFormId,
            LinkedRequirementsFormName = entity.LinkedRequirementsForm?.LinkedRequirementsFormName
        });

        Logger.LogDebug("Insurance Provider Updated Local Event Published");
    }


    private async Task PublishInsuranceProviderDeletedLocalEvent(Guid id)
    {
        await LocalEventBus.PublishAsync(new InsuranceProviderDeletedEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            InsuranceProviderId = id
        });

        Logger.LogDebug("Insurance Provider Deleted Local Event Published");
    }

    private Result ValidateAmounts(bool enabled, int? value, string name)
    {
        if (enabled && value <= 0)
            return Result.Fail(Localizer["InsuranceProvider:ValueNotProviderErrorMessage", name]);

        return Result.Ok();
    }


    /// <summary>
    /// Enabled portal access requires both a non-blank username and a non-blank password. With
    /// access disabled, any values pass.
    /// </summary>
    private Result ValidatePortalLoginInfo(bool access, string username, string password)
    {
        if (access && (username.IsNullOrWhiteSpace() || password.IsNullOrWhiteSpace()))
            return Result.Fail(Localizer["InsuranceProvider:InvalidPortalUserInfo"]);

        return Result.Ok();
    }

    /// <summary>
    /// Logs one entry per changed scalar property named in the mapping. For example, with Name
    /// "Acme" stored and args.Name "Acme Ltd", one NameChanged entry is written. Each entry is
    /// identified with args.Code and args.Name, so it shows the incoming values. It is null where
    /// args leaves them null, even though the entity keeps its stored values.
    /// </summary>
    private void CreateInsuranceProviderLogs(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs args)
    {
        // Each key must match a property name on both the entity and the args type. Each value is
        // the log action written when that property changes.
        var strLogActionMapping = new Dictionary<string, InsuranceProviderLogActionEnum>
        {
            {"Name", InsuranceProviderLogActionEnum.NameChanged},
            {"Code", InsuranceProviderLogActionEnum.CodeChanged},
            {"PhoneNumber", InsuranceProviderLogActionEnum.PhoneNumberChanged},
            {"AutoRenewal", InsuranceProviderLogActionEnum.AutoRenewalChanged},
            {"ContractStartDate", InsuranceProviderLogActionEnum.ContractStartDateChanged},
            {"ContractExpireDate", InsuranceProviderLogActionEnum.ContractExpireDateChanged},
            {"PaymentType", InsuranceProviderLogActionEnum.PaymentTypeChanged},
            {"AddressLine", InsuranceProviderLogActionEnum.AddressLineChanged},
            {"VisitMinimumPaidPercentage", InsuranceProviderLogActionEnum.VisitMinimumPaidPercentMaxChanged},
            {"MaximumServicesNumber", InsuranceProviderLogActionEnum.MaximumServicesNumberChanged},
            {"NotificationSkipped", InsuranceProviderLogActionEnum.NotificationSkippedChanged},
            {"PortalLoginAccess", InsuranceProviderLogActionEnum.PortalLoginAccessChanged},
            {"PortalLoginUserName", InsuranceProviderLogActionEnum.PortalLoginUserNameChanged},
            {"PortalLoginPassword", InsuranceProviderLogActionEnum.PortalLoginPasswordChanged},
            {"MaximumCoverageLimitPerRequest", InsuranceProviderLogActionEnum.MaximumCoverageLimitPerRequestChanged},
            {"MaximumCoverageLimitPatientPerMonth", InsuranceProviderLogActionEnum.MaximumCoverageLimitPatientPerMonthChanged},
            {"MaximumCoverageLimitPatientPerYear", InsuranceProviderLogActionEnum.MaximumCoverageLimitPatientPerYearChanged},
            {"MaximumRequestLimitPerPatient", InsuranceProviderLogActionEnum.MaximumRequestLimitPerPatientChanged},
        };

        // All entries are collected first and then added to the entity in one call.
        var logs = new List<InsuranceProviderLogValueObject>();
        foreach (var key in strLogActionMapping.Keys)
        {
            // Properties are looked up by name through reflection, so a key must match a property
            // name exactly on both types. If a property is missing on one side, its value reads as
            // null: missing on the entity, it differs from any set value; missing on args, it is skipped.
            var oldValue = entity.GetType().GetProperty(key)?.GetValue(entity)?.ToString();
            var newValue = args.GetType().GetProperty(key)?.GetValue(args)?.ToString();
            // The values are compared as strings. A decimal that changes only in scale counts as
            // changed: 10.0 becomes "10.0" and 10.00 becomes "10.00". A null new value keeps the
            // stored one, so it is not a change.
            if (newValue != null && oldValue != newValue)
            {
                var action = strLogActionMapping[key];

                var arg = new CreateInsuranceProviderLogArgs
                {
                    LogType = LogTypeEnum.StateInfo,
                    CreationTime = DateTime.UtcNow,
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser.UserName ?? "admin",
                    InsuranceProviderId = entity.Id,
                    InsuranceProviderCode = args.Code,
                    InsuranceProviderName = args.Name,
                    LogAction = action,
                    ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)action}"]
                };
                logs.Add(InsuranceProviderLogValueObject.Create(arg));
            }
        }

        entity.AddInsuranceProviderLogs(logs);
    }


    /// <summary>
    /// Logs activation state changes only, using the new value to choose the action. With IsActive
    /// false stored and true in args, "False" differs from "True", which parses as true and gives
    /// ActivatedSuccessfully. Unlike the scalar version, a null new value is not skipped and would
    /// log a deactivation.
    /// </summary>
    private void CreateInsuranceProviderBooleanPropertiesLogs(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs args)
    {
        var strLogActionMapping = new Dictionary<string, Dictionary<bool, InsuranceProviderLogActionEnum>>
        {
            {"IsActive", new() {{true, InsuranceProviderLogActionEnum.ActivatedSuccessfully}, {false, InsuranceProviderLogActionEnum.DeactivatedSuccessfully }} },
        };

        var logs = new List<InsuranceProviderLogValueObject>();
        foreach (var key in strLogActionMapping.Keys)
        {
            var oldValue = entity.GetType().GetProperty(key)?.GetValue(entity)?.ToString();
            var newValue = args.GetType().GetProperty(key)?.GetValue(args)?.ToString();
            if (oldValue != newValue)
            {
                var mappingDic = strLogActionMapping[key];
                // Anything that does not parse as true, including a missing value, is treated as
                // false.
                var isEnabled = bool.TryParse(newValue, out var newBoolValue) && newBoolValue;
                if (mappingDic.TryGetValue(isEnabled, out InsuranceProviderLogActionEnum action))
                {
                    var arg = new CreateInsuranceProviderLogArgs
                    {
                        LogType = LogTypeEnum.StateInfo,
                        CreationTime = DateTime.UtcNow,
                        CreatorId = CurrentUser.Id ?? Guid.Empty,
                        CreatorName = CurrentUser.UserName ?? "admin",
                        InsuranceProviderId = entity.Id,
                        InsuranceProviderCode = args.Code,
                        InsuranceProviderName = args.Name,
                        LogAction = action,
                        ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)action}"]
                    };
                    logs.Add(InsuranceProviderLogValueObject.Create(arg));
                }
            }
        }

        entity.AddInsuranceProviderLogs(logs);
    }

    #endregion

    #region Validators

    /// <summary>
    /// Creation checks only the portal login fields, read from the entity itself.
    /// </summary>
    private Result<InsuranceProviderEntity> ValidateForCreate(InsuranceProviderEntity entity)
    {
        var portalLoginInfoValidation = ValidatePortalLoginInfo(entity.PortalLoginAccess, entity.PortalLoginUserName, entity.PortalLoginPassword);
        if (portalLoginInfoValidation.IsFailed)
            return Result.Fail(portalLoginInfoValidation.Errors);

        return Result.Ok(entity);
    }


    /// <summary>
    /// Updates check the portal login fields from args, the values about to be applied, not the
    /// stored ones.
    /// </summary>
    private Result<InsuranceProviderEntity> ValidateForUpdate(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs updateArgs)
    {
        var portalLoginInfoValidation = ValidatePortalLoginInfo(updateArgs.PortalLoginAccess, updateArgs.PortalLoginUserName, updateArgs.PortalLoginPassword);
        if (portalLoginInfoValidation.IsFailed)
            return Result.Fail(portalLoginInfoValidation.Errors);

        return Result.Ok(entity);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Copies args onto the entity with different rules per field. Null strings keep the stored
    /// value, some fields are always overwritten, and negative limits are clamped. When
    /// isGlabUpdate is true, only the second block runs. So code, phone, address line, payment
    /// type, notification flag, username and linked form stay unchanged, while password, access,
    /// name, dates, state and limits still apply.
    /// </summary>
    private InsuranceProviderEntity UpdateEntityProperties(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs args, bool? isGlabUpdate = false)
    {
        if (isGlabUpdate != true)
        {
            entity.Code = args.Code ?? entity.Code;
            entity.PhoneNumber = args.PhoneNumber ?? entity.PhoneNumber;
            entity.AddressLine = args.AddressLine ?? entity.AddressLine;
            // A PaymentType of 0 or less means "not given" and keeps the stored one.
            entity.PaymentType = args.PaymentType > 0 ? args.PaymentType : entity.PaymentType;
            entity.NotificationSkipped = args.NotificationSkipped;
            entity.PortalLoginUserName = args.PortalLoginUserName ?? entity.PortalLoginUserName;
            // A null form in args clears any existing link, unlike the string fields above, which
            // keep their value on null.
            entity.LinkedRequirementsForm = args.LinkedRequirementsForm == null ? null : InsuranceProviderLinkedRequirementsFormValueObject.Create(args.LinkedRequirementsForm.LinkedRequirementsFormId, args.LinkedRequirementsForm.LinkedRequirementsFormName);
        }
        entity.PortalLoginPassword = args.PortalLoginPassword ?? entity.PortalLoginPassword;
        // Bool and date fields are always overwritten, so args must carry their current values
        // even when they are not meant to change.
        entity.PortalLoginAccess = args.PortalLoginAccess;
        entity.Name = args.Name ?? entity.Name;
        entity.ContractStartDate = args.ContractStartDate;
        entity.ContractExpireDate = args.ContractExpireDate;
        entity.IsActive = args.IsActive;
        entity.AutoRenewal = args.AutoRenewal;
        // Negative limits are stored as 0, so a MaximumServicesNumber of -5 becomes 0. The same
        // clamp applies to the coverage and request limits below.
        entity.MaximumServicesNumber = args.MaximumServicesNumber < 0 ? 0 : args.MaximumServicesNumber;
        // 0 keeps the stored percentage, so this path cannot set the percentage to exactly 0.
        entity.VisitMinimumPaidPercentage = (args.VisitMinimumPaidPercentage == 0.0M ? entity.VisitMinimumPaidPercentage : args.VisitMinimumPaidPercentage);
        entity.MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear < 0 ? 0 : args.MaximumCoverageLimitPatientPerYear;
        entity.MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth < 0 ? 0 : args.MaximumCoverageLimitPatientPerMonth;
        entity.MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest < 0 ? 0 : args.MaximumCoverageLimitPerRequest;
        entity.MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient < 0 ? 0 : args.MaximumRequestLimitPerPatient;

        return (entity);
    }

    /// <summary>
    /// Changes are detected by RegionId alone. New names under the same region id are ignored,
    /// while a new region id replaces the whole address and requires all four names to be
    /// non-blank. Otherwise Check throws ArgumentException.
    /// </summary>
    private InsuranceProviderEntity UpdateEntityAddress(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs args)
    {
        if (entity.Address.RegionId != args.RegionId)
        {
            Check.NotNullOrWhiteSpace(args.RegionName, nameof(args.RegionName));
            Check.NotNullOrWhiteSpace(args.CityName, nameof(args.CityName));
            Check.NotNullOrWhiteSpace(args.StateName, nameof(args.StateName));
            Check.NotNullOrWhiteSpace(args.CountryName, nameof(args.CountryName));

            entity.Address = InsuranceProviderAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName);

            var arg = new CreateInsuranceProviderLogArgs
            {
                CreationTime = DateTime.UtcNow,
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName ?? "admin",
                LogType = LogTypeEnum.StateInfo,
                LogAction = InsuranceProviderLogActionEnum.AddressChanged,
                ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.AddressChanged}"],
                InsuranceProviderId = entity.Id,
                InsuranceProviderCode = entity.Code,
                InsuranceProviderName = entity.Name
            };

            var insuranceProviderLog = InsuranceProviderLogValueObject.Create(arg);

            entity.AddInsuranceProviderLog(insuranceProviderLog);
        }

        return entity;
    }

    /// <summary>
    /// Detected by category id alone. A new id requires a non-blank name, replaces the category
    /// value object and logs the change. Unlike the address log, CreatorName has no "admin"
    /// fallback.
    /// </summary>
    private InsuranceProviderEntity UpdateEntityProviderCategory(InsuranceProviderEntity entity, UpdateInsuranceProviderArgs args)
    {
        if (entity.ProviderCategory.ProviderCategoryId != args.ProviderCategoryId)
        {
            Check.NotNullOrWhiteSpace(args.ProviderCategoryName, nameof(args.ProviderCategoryName));

            entity.ProviderCategory = InsuranceProviderCategoryValueObject.Create(args.ProviderCategoryId, args.ProviderCategoryName);

            var arg = new CreateInsuranceProviderLogArgs
            {
                CreationTime = DateTime.UtcNow,
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName,
                LogType = LogTypeEnum.StateInfo,
                LogAction = InsuranceProviderLogActionEnum.ProviderCategoryChanged,
                ActionDescription = Localizer[$"InsuranceProviderLogActionEnum:{(byte)InsuranceProviderLogActionEnum.ProviderCategoryChanged}"],
                InsuranceProviderId = entity.Id,
                InsuranceProviderCode = entity.Code,
                InsuranceProviderName = entity.Name
            };

            var insuranceProviderLog = InsuranceProviderLogValueObject.Create(arg);

            entity.AddInsuranceProviderLog(insuranceProviderLog);
        }

        return entity;
    }

    #endregion
}
