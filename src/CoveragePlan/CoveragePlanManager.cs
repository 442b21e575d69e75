using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using FluentResults;

using gardenor.lims.adminpanel.Args.CoveragePlan;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.CoveragePlan;

/// <summary>
/// This class applies plan rules: unique code and name, audit logs for field and activation
/// changes, and local events after create, update, delete and activation changes. Events carry an
/// empty Guid as TenantId when there is no current tenant.
/// </summary>
public class CoveragePlanManager : DomainService, ICoveragePlanManager
{
    private readonly ICoveragePlanRepository Repository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly IStringLocalizer<adminpanelResource> Localizer;
    private readonly ICurrentUser CurrentUser;

    public CoveragePlanManager(ICoveragePlanRepository repository,
                               ILocalEventBus localEventBus,
                               IStringLocalizer<adminpanelResource> localizer,
                               ICurrentUser currentUser)
    {
        Repository = repository;
        LocalEventBus = localEventBus;
        Localizer = localizer;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Adds a new coverage plan with the provided details
    /// </summary>
    /// <param name="entity">CoveragePlan Entity or entity object</param>
    /// <returns>Result of CoveragePlanEntity</returns>
    /// <inheritdoc/>
    public async Task<Result<CoveragePlanEntity>> CreateAsync(CoveragePlanEntity entity)
    {
        //a. Checks if the coverage plan code is already present/exists
        if (await IsCoveragePlanCodeExists(entity.Code))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Coverage Plan", $"code '{entity.Code}'"]);

        //b. Checks if the coverage plan name is already present/exists
        if (await IsCoveragePlanNameExistsAsync(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Coverage Plan", $"name '{entity.Name}'"]);

        //c. CoveragePlanLog for CoveragePlanActionEnum.Created
        entity.AddCoveragePlanLog(CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
        {
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            LogType = LogTypeEnum.Grammatical,
            CreationTime = DateTime.UtcNow,
            CreatorName = CurrentUser.UserName,
            CoveragePlanId = entity.Id,
            CoveragePlanCode = entity.Code,
            CoveragePlanName = entity.Name,
            Action = CoveragePlanLogActionEnum.Created,
            ActionDescription = Localizer[$"{nameof(CoveragePlanLogActionEnum)}:{(byte)CoveragePlanLogActionEnum.Created}"]
        }));

        //d. Create add coverage plan
        await Repository.InsertAsync(entity);

        //e. events
        await LocalEventBus.PublishAsync(new CoveragePlanCreatedEto
        {
            CoveragePlanId = entity.Id,
            TenantId = CurrentTenant.Id ?? Guid.Empty
        });
        // The event is published after the insert and log are queued. Handlers therefore see the
        // plan id assigned by the insert.
        Logger.LogInformation("CoveragePlanCreated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanManager), nameof(CreateAsync));

        return Result.Ok(entity);
    }

    /// <summary>
    /// Returns the query of coverage plan
    /// </summary>
    /// <param name="args">The input is of CoveragePlanCreateFilteredQueryArgs type</param>
    /// <returns>IQueryable of coverage plan</returns>
    /// <inheritdoc/>
    public async Task<Result<IQueryable<CoveragePlanEntity>>> CreateFilteredQuery(CoveragePlanCreateFilteredQueryArgs args)
    {
        // Filtering is done entirely by the repository. This method only wraps the result.
        var filteredQuery = await Repository.CreateFilteredQueryAsync(args);
        return Result.Ok(filteredQuery);
    }

    /// <summary>
    /// Gets all coverage plans eligible for linked requirements form
    /// </summary>
    /// <param name="args">The input is of CoveragePlanCreateFilteredQueryArgs type</param>
    /// <returns>IQueryable of coverage plan</returns>
    /// <inheritdoc/>
    public async Task<Result<IQueryable<CoveragePlanEntity>>> CreateFilteredQueryForLinkedRequirementsAsync(CoveragePlanCreateFilteredQueryArgs args)
    {
        var filteredQuery = await Repository.CreateFilteredQueryForLinkedRequirementsAsync(args);
        return Result.Ok(filteredQuery);
    }

    /// <summary>
    /// Gets a coverage plan by it's id
    /// </summary>
    /// <param name="id">The input is of Guid type</param>
    /// <returns>CoveragePlanEntity</returns>
    /// <inheritdoc/>
    public async Task<Result<CoveragePlanEntity>> GetAsync(Guid id)
    {
        // Any repository exception, including not-found, is turned into a failed Result carrying
        // the exception message instead of being thrown.
        try
        {
            var entity = await Repository.GetAsync(id);
            return Result.Ok(entity);
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Gets a coverage plan by it's name
    /// </summary>
    /// <param name="name">The input is of string type</param>
    /// <returns>Coverage Plan as CoveragePlanEntity</returns>
    /// <inheritdoc/>
    public async Task<Result<CoveragePlanEntity>> GetByNameAsync(string name)
    {
        // This is an exact, case-sensitive comparison. If several plans share the name, the first
        // row the database returns is taken.
        var entity = await (await Repository.GetQueryableAsync())
            .Where(x => string.Equals(x.Name, name))
            .FirstOrDefaultAsync();
        // A missing name is reported as a failed Result with error 414, not as an exception.
        if (entity is null)
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:414", "Coverage Plan", name]);
        }
        return Result.Ok(entity);
    }

    /// <summary>
    /// Gets, query of all coverage plans
    /// </summary>
    /// <returns>List of all coverage plans as IQueryable</returns>
    /// <inheritdoc/>
    public async Task<IQueryable<CoveragePlanEntity>> GetQueryableAsync()
    {
        return await Repository.GetQueryableAsync();
    }

    /// <summary>
    /// Gets all coveragePlans by Insurance Provider's id
    /// </summary>
    /// <param name="providerId">Id of insuranceProvider</param>
    /// <returns>IQueryable as CoveragePlans</returns>
    /// <inheritdoc/>
    public async Task<Result<IQueryable<CoveragePlanEntity>>> GetQueryableByProviderIdAsync(Guid providerId)
    {
        // Plans without an InsuranceProvider value cannot match this filter.
        var query = await Repository.GetQueryableAsync();

        var filteredQuery = query
            .Where(x => x.InsuranceProvider.InsuranceProviderId == providerId);

        return Result.Ok(filteredQuery);
    }

    /// <summary>
    /// Gets all coveragePlan's coveragePlanLogs as List
    /// </summary>
    /// <param name="id"> Id of coverage plan as input </param>
    /// <returns>List of CoveragePlanLogValueObject</returns>
    /// <inheritdoc/>
    public async Task<Result<IQueryable<CoveragePlanLogValueObject>>> GetCoveragePlanLogListByCoveragePlanIdAsync(Guid id)
    {
        // The query is untracked, so editing the returned logs does not persist them.
        var query = (await Repository.GetQueryableAsync()).AsNoTracking();

        var coveragePlanLogsQuery = query
            .Where(x => x.Id == id)
            .SelectMany(x => x.CoveragePlanLogs);

        return Result.Ok(coveragePlanLogsQuery);
    }

    /// <summary>
    /// Updates an existing coverage plan
    /// </summary>
    /// <param name="entity">CoveragePlanEntity</param>
    /// <param name="args">The input is of UpdateCoveragePlanArgs type</param>
    /// <returns>Result of CoveragePlanEntity</returns>
    /// <inheritdoc/>
    public async Task<Result<CoveragePlanEntity>> UpdateAsync(
                                                    CoveragePlanEntity entity,
                                                    UpdateCoveragePlanArgs args)
    {
        // a. Check if new provided code already exists
        if (await NotValidCoveragePlanCodeForUpdate(entity.Code, args.Code))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Coverage Plan", $"code '{args.Code}'"]);

        // b. Check if new provided name already exists
        if (await NotValidCoveragePlanNameForUpdateAsync(entity.Name, args.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Coverage Plan", $"name '{args.Name}'"]);

        // c. Check for changes in CoveragePlan for CoveragePlanLog
        List<CoveragePlanLogValueObject> coveragePlanLogs = new();

        // The logs are built before any field is assigned, because they compare the stored values
        // against the incoming args. Moving this below the assignments would leave nothing to
        // compare.
        var logList = CreateCoveragePlanLogs(
            entity,
            args);
        if (logList != null && logList.Count > 0) coveragePlanLogs.AddRange(logList);

        var activeLogList = CreateCoveragePlanBooleanPropertiesLogs(
            entity,
            args);
        if (activeLogList != null && activeLogList.Count > 0) coveragePlanLogs.AddRange(activeLogList);

        // d. Update coverage plan's properties
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        // A null Active keeps the current value.
        entity.Active = args.Active ?? entity.Active;
        entity.IsDefault = args.IsDefault ?? entity.IsDefault;
        entity.LockSynchronization = args.LockSynchronization ?? entity.LockSynchronization;
        entity.NotificationSkipped = args.NotificationSkipped ?? entity.NotificationSkipped;
        entity.MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient ?? entity.MaximumRequestLimitPerPatient;
        entity.MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest ?? entity.MaximumCoverageLimitPerRequest;
        entity.MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth ?? entity.MaximumCoverageLimitPatientPerMonth;
        entity.MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear ?? entity.MaximumCoverageLimitPatientPerYear;
        entity.MaximumServicesNumber = args.MaximumServicesNumber ?? entity.MaximumServicesNumber;
        // Unlike the scalar fields above, these three are replaced unconditionally. A null arg
        // clears the existing price list link instead of keeping it.
        entity.ParentCoveragePlan = args.ParentCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.ParentCoveragePlan);
        entity.ComplementaryCoveragePlan = args.ComplementaryCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.ComplementaryCoveragePlan);
        entity.LastComplementaryCoveragePlan = args.LastComplementaryCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.LastComplementaryCoveragePlan);
        entity.Currency = args.Currency == null ? entity.Currency : CoveragePlanCurrencyValueObject.Create(args.Currency.Id, args.Currency.Code, args.Currency.Name);
        entity.InsuranceProvider = args.Provider == null ? entity.InsuranceProvider : CoveragePlanInsuranceProviderValueObject.Create(args.Provider.Id, args.Provider.Code, args.Provider.Name);
        // This is copied as-is on every update, so callers must always send the intended flag.
        entity.LinkedRequirementsFormOverriden = args.LinkedRequirementsFormOverriden;
        // A null form clears the existing link.
        entity.LinkedRequirementsForm = args.LinkedRequirementsForm == null ? null : CoveragePlanLinkedRequirementsFormValueObject.Create(args.LinkedRequirementsForm.LinkedRequirementsFormId, args.LinkedRequirementsForm.LinkedRequirementsFormName);
        if (coveragePlanLogs != null && coveragePlanLogs.Count > 0) entity.AddCoveragePlanLogs(coveragePlanLogs);

        // e. Update the coveragePlan
        var updatedEntity = await Repository.UpdateAsync(entity);

        // f. Send event
        await LocalEventBus.PublishAsync(new CoveragePlanUpdatedEto
        {
            CoveragePlanId = entity.Id,
            TenantId = CurrentTenant.Id ?? Guid.Empty
        });
        Logger.LogInformation("CoveragePlanUpdated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanManager), nameof(UpdateAsync));

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Updates Coverage Plan's Branch only
    /// </summary>
    /// <param name="branchId">Branch's Id</param>
    /// <param name="branchCode">Branch's code</param>
    /// <param name="branchName">Branch's name</param>
    /// <param name="active">Branch's active status</param>
    /// <returns>Result</returns>
    /// <inheritdoc />
    public async Task<Result> UpdateCoveragePlanBranchValueObject(
                                Guid branchId,
                                string branchCode,
                                string branchName,
                                bool? active)
    {
        // Bulk edits of this kind go straight to the repository. They write no log entries and
        // publish no events.
        await Repository.UpdateCoveragePlanBranchValueObject(
            branchId,
            branchCode,
            branchName,
            active);

        return Result.Ok();
    }

    /// <summary>
    /// Updates Coverage Plan's currency only
    /// </summary>
    /// <param name="currencyId">Currency's Id</param>
    /// <param name="currencyCode">Currency's code</param>
    /// <param name="currencyName">Currency's name</param>
    /// <returns>Result</returns>
    /// <inheritdoc />
    public async Task<Result> UpdateCoveragePlanCurrencyAsync(
                                Guid currencyId,
                                string currencyCode,
                                string currencyName)
    {
        await Repository.UpdateCoveragePlanCurrencyAsync(
            currencyId,
            currencyCode,
            currencyName);

        return Result.Ok();
    }

    /// <summary>
    /// Updates Coverage Plan's Insurance Provider only
    /// </summary>
    /// <param name="providerId">Insurance Provider's Id</param>
    /// <param name="providerCode">Insurance Provider's code</param>
    /// <param name="providerName">Insurance Provider's name</param>
    /// <returns>Result</returns>
    /// <inheritdoc />
    public async Task<Result> UpdateCoveragePlanInsuranceProviderAsync(
                                Guid providerId,
                                string providerCode,
                                string providerName)
    {
        await Repository.UpdateCoveragePlanInsuranceProviderAsync(
            providerId,
            providerCode,
            providerName);

        return Result.Ok();
    }

    /// <summary>
    /// Updates the linked requirements form of the Insurance Provider's coverage plans that do not override it
    /// </summary>
    /// <param name="providerId">Insurance Provider's id</param>
    /// <param name="linkedRequirementsFormId">Linked Requirements Form Id</param>
    /// <param name="linkedRequirementsFormName">Linked Requirements Form Name</param>
    /// <returns>Result type as Success Or failed</returns>
    public async Task<Result> UpdateCoveragePlanLinkedRequirementsFormAsync(
                                            Guid providerId,
                                            Guid? linkedRequirementsFormId = null,
                                            string linkedRequirementsFormName = null)
    {
        var query = await Repository.GetQueryableAsync();
        // Plans with LinkedRequirementsFormOverriden set keep their own form and are skipped. An
        // empty match list still calls UpdateManyAsync, with no entities.
        var entities = await query
            .Where(x => x.InsuranceProvider.InsuranceProviderId == providerId && !x.LinkedRequirementsFormOverriden)
            .ToListAsync();

        foreach (var entity in entities)
        {
            // A null or empty form id clears the form on every matching plan. The name falls back
            // to an empty string when the id is given without a name.
            entity.LinkedRequirementsForm = linkedRequirementsFormId.HasValue && linkedRequirementsFormId != Guid.Empty
                ? CoveragePlanLinkedRequirementsFormValueObject.Create(linkedRequirementsFormId.Value, linkedRequirementsFormName ?? string.Empty)
                : null;
        }

        await Repository.UpdateManyAsync(entities);

        return Result.Ok();
    }

    /// <summary>
    /// Updates Coverage Plan's Price List only
    /// </summary>
    /// <param name="priceListId">Price List's Id</param>
    /// <param name="priceListCode">Price List's code</param>
    /// <param name="priceListName">Price List's name</param>
    /// <returns>Result</returns>
    /// <inheritdoc />
    public async Task<Result> UpdateCoveragePlanPriceListsAsync(
                                Guid priceListId,
                                string priceListCode,
                                string priceListName)
    {
        await Repository.UpdateCoveragePlanPriceListAsync(
            priceListId,
            priceListCode,
            priceListName);

        return Result.Ok();
    }

    /// <summary>
    /// Deletes a coverage plan by it's id
    /// </summary>
    /// <param name="id">The input is of Guid type</param>
    /// <inheritdoc/>
    public async Task DeleteAsync(Guid id)
    {
        // check if exists
        if (!await Repository.AnyAsync(a => a.Id == id))
            throw new BusinessException(
                message: Localizer["ErrorCode:Adminpanel:414", "Coverage Plan", id], code: "ErrorCode:Adminpanel:414");

        // Deletion is done before publishing, so handlers of CoveragePlanDeletedEto run after the
        // delete call.
        await Repository.DeleteAsync(id);

        await LocalEventBus.PublishAsync(new CoveragePlanDeletedEto
        {
            CoveragePlanId = id,
            TenantId = CurrentTenant.Id ?? Guid.Empty
        });
        Logger.LogInformation("CoveragePlanDeleted Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanManager), nameof(DeleteAsync));
    }

    /// <summary>
    /// Deletes, coverage plans in an array of ids
    /// </summary>
    /// <param name="ids">The input is List of Guid as ids in arrays</param>
    /// <inheritdoc/>
    public async Task<Result> DeleteManyAsync(List<Guid> ids)
    {
        // check if none of the ids exist in the storage
        if (!await Repository.AnyAsync(a => ids.Contains(a.Id)))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:414",
                "Coverage Plan",
                string.Join(',', ids.Select(guid => guid.ToString()))]);

        await Repository.DeleteManyAsync(ids);

        await LocalEventBus.PublishAsync(new CoveragePlanManyDeletedEto
        {
            CoveragePlanIds = ids,
            TenantId = CurrentTenant.Id ?? Guid.Empty
        });
        Logger.LogInformation("CoveragePlanManyDeleted Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanManager), nameof(DeleteManyAsync));

        return Result.Ok();
    }

    /// <summary>
    /// Updates only CoveragePlan's activation
    /// </summary>
    /// <param name="id">The input is of guid type</param>
    /// <param name="isActive">The input is of boolean type</param>
    /// <inheritdoc/>
    public async Task<Result<CoveragePlanEntity>> ToggleCoveragePlanActivationAsync(Guid id, bool isActive)
    {
        var result = await GetAsync(id);

        if (result.IsFailed)
            return Result.Fail<CoveragePlanEntity>(result.Errors);

        var entity = result.Value;

        //check for changes for CoveragePlanLog
        List<CoveragePlanLogValueObject> coveragePlanLogs = CreateCoveragePlanBooleanPropertiesLogs(
            entity,
            new UpdateCoveragePlanArgs
            {
                Active = isActive
            });

        // The logs are built before this check but are dropped when nothing changes. In that case
        // no event is published and no write happens.
        if (entity.Active == isActive)
            return Result.Ok(entity);

        // Only the tracked entity is modified here. Persisting it depends on the surrounding unit
        // of work, because this method makes no repository update call.
        entity.Active = isActive;
        if (coveragePlanLogs != null && coveragePlanLogs.Count > 0) entity.AddCoveragePlanLogs(coveragePlanLogs);

        await LocalEventBus.PublishAsync(new CoveragePlanActivationUpdatedEto
        {
            CoveragePlanId = entity.Id,
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            Active = entity.Active
        });
        Logger.LogInformation("CoveragePlanActivationUpdated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanManager), nameof(ToggleCoveragePlanActivationAsync));

        return Result.Ok(entity);
    }

    /// <summary>
    /// Add branches of CoveragePlan
    /// </summary>
    /// <param name="entity">A CoveragePlanEntity</param>
    /// <param name="branches">List of Branches</param>
    /// <returns>Result type</returns>
    public Result<CoveragePlanEntity> AddCoveragePlanBranchesList(CoveragePlanEntity entity, IReadOnlyCollection<CoveragePlanBranchValueObject> branches)
    {
        // Each call also records one BranchesChanged log entry, whether or not the branch set
        // differs.
        entity.AddCoveragePlanBranchesList(branches);
        entity.AddCoveragePlanLog(CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
        {
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            LogType = LogTypeEnum.Grammatical,
            CreationTime = DateTime.UtcNow,
            CreatorName = CurrentUser.UserName,
            CoveragePlanId = entity.Id,
            CoveragePlanCode = entity.Code,
            CoveragePlanName = entity.Name,
            Action = CoveragePlanLogActionEnum.BranchesChanged,
            ActionDescription = Localizer[$"{nameof(CoveragePlanLogActionEnum)}:{(byte)CoveragePlanLogActionEnum.BranchesChanged}"]
        }));
        return Result.Ok(entity);
    }

    /// <summary>
    /// Add Coverage Plan's log to CoveragePlan
    /// </summary>
    /// <param name="entity">A CoveragePlanEntity</param>
    /// <param name="coveragePlanLog">A coveragePlanLog</param>
    /// <returns>Result type</returns>
    public Result<CoveragePlanEntity> AddCoveragePlanLog(CoveragePlanEntity entity, CoveragePlanLogValueObject coveragePlanLog)
    {
        entity.AddCoveragePlanLog(coveragePlanLog);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Gets all coveragePlans by Insurance Provider's id
    /// </summary>
    /// <param name="insuranceProviderId">Id of insuranceProvider</param>
    /// <param name="coveragePlanName">Text the coverage plan's name is filtered by</param>
    /// <returns>IQueryable as CoveragePlans</returns>
    public async Task<Result<IQueryable<CoveragePlanEntity>>> GetQueryableByInsuranceProviderIdAsync(Guid insuranceProviderId, string coveragePlanName = null)
    {
        // The name filter matches against the plan's Name. It trims and lowercases both sides and
        // applies only when a value is passed. An empty string matches every plan of the provider.
        var query = (await Repository.GetQueryableAsync())
            .Where(x => x.InsuranceProvider.InsuranceProviderId == insuranceProviderId)
            .WhereIf(coveragePlanName != null, r => r.Name.Trim().ToLower().Contains(coveragePlanName.Trim().ToLower()));

        return Result.Ok(query);
    }

    #region Private Methods
    /// <summary>
    /// Checks if coverage plan's name is already present/exists
    /// </summary>
    /// <param name="name">The input is of string type</param>
    /// <returns>boolean</returns>
    private async Task<bool> IsCoveragePlanNameExistsAsync(string name)
    {
        return await Repository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// Checks if existing coverage plan update name is equal to the one 
    /// present in database, otherwise if it's  coverage plan is already
    /// present.
    /// </summary>
    /// <param name="entityName">Name of the existing coverage plan in the database</param>
    /// <param name="name">Entered new coverage plan's name to compare with the one in 
    /// database</param>
    /// <returns>boolean</returns>
    private async Task<bool> NotValidCoveragePlanNameForUpdateAsync(string entityName, string name)
    {
        // A null name means "unchanged", and an unchanged name cannot collide with itself. Only a
        // different, non-null name is checked against the store.
        bool check = name != null && entityName != name;
        if (check) check = await IsCoveragePlanNameExistsAsync(name);

        return check;
    }

    /// <summary>
    /// Checks if coverage plan's code is already present/exists
    /// </summary>
    /// <param name="code">The input is of string type</param>
    /// <returns>boolean</returns>
    private async Task<bool> IsCoveragePlanCodeExists(string code)
    {
        return await Repository.AnyAsync(x => x.Code == code);
    }

    /// <summary>
    /// Checks if existing coverage plan update code is equal to the one 
    /// present in database, otherwise if it's  coverage plan is already
    /// present.
    /// </summary>
    /// <param name="entityCode">Code of the existing coverage plan in the database</param>
    /// <param name="code">Entered new coverage plan's code to compare with the one in 
    /// database</param>
    /// <returns>boolean</returns>
    private async Task<bool> NotValidCoveragePlanCodeForUpdate(string entityCode, string code)
    {
        // This follows the same rule as the name check. A null or unchanged code is never treated
        // as a duplicate.
        bool check = code != null && entityCode != code;
        if (check) check = await IsCoveragePlanCodeExists(code);

        return check;
    }

    /// <summary>
    /// Creates coverage plan logs, for the changes made in the Coverage Plan, as a List
    /// </summary>
    /// <param name="entity">A CoveragePlanEntity</param>
    /// <param name="args">The input is of UpdateCoveragePlanArgs type</param>
    private List<CoveragePlanLogValueObject> CreateCoveragePlanLogs(
                                            CoveragePlanEntity entity,
                                            UpdateCoveragePlanArgs args)
    {
        List<(string PropertyName, string NestedPropertyName, CoveragePlanLogActionEnum Action)> propertyDefinitions = new()
        {
            ("Name", null, CoveragePlanLogActionEnum.NameChanged),
            ("Code", null, CoveragePlanLogActionEnum.CodeChanged),
            ("Currency", "Id", CoveragePlanLogActionEnum.CurrencyChanged),
            ("MaximumServicesNumber", null, CoveragePlanLogActionEnum.MaximumServicesNumberChanged),
            ("MaximumRequestLimitPerPatient", null, CoveragePlanLogActionEnum.MaximumRequestLimitPerPatientChanged),
            ("MaximumCoverageLimitPerRequest", null, CoveragePlanLogActionEnum.MaximumCoverageLimitPerRequestChanged),
            ("MaximumCoverageLimitPatientPerMonth", null, CoveragePlanLogActionEnum.MaximumCoverageLimitPatientPerMonthChanged),
            ("MaximumCoverageLimitPatientPerYear", null, CoveragePlanLogActionEnum.MaximumCoverageLimitPatientPerYearChanged),
            ("ParentCoveragePlan", "PriceListName", CoveragePlanLogActionEnum.ParentCoveragePlanChanged),
            ("ParentCoveragePlan", "CoveragePercentage", CoveragePlanLogActionEnum.ParentCoveragePlanCoveragePercChanged),
            ("ParentCoveragePlan", "DiscountPercentage", CoveragePlanLogActionEnum.ParentCoveragePlanDiscPercChanged),
            ("ComplementaryCoveragePlan", "PriceListName", CoveragePlanLogActionEnum.ComplementaryCoveragePlanChanged),
            ("ComplementaryCoveragePlan", "CoveragePercentage", CoveragePlanLogActionEnum.ComplementaryCoveragePlanCoveragePercChanged),
            ("ComplementaryCoveragePlan", "DiscountPercentage", CoveragePlanLogActionEnum.ComplementaryCoveragePlanDiscPercChanged),
            ("LastComplementaryCoveragePlan", "PriceListName", CoveragePlanLogActionEnum.LastComplementaryCoveragePlanChanged),
            ("LastComplementaryCoveragePlan", "CoveragePercentage", CoveragePlanLogActionEnum.LastComplementaryCoveragePlanCoveragePercChanged),
            ("LastComplementaryCoveragePlan", "DiscountPercentage", CoveragePlanLogActionEnum.LastComplementaryCoveragePlanDiscPercChanged),
            ("IsDefault", null, CoveragePlanLogActionEnum.IsDefaultUpdated),
            ("NotificationSkipped", null, CoveragePlanLogActionEnum.NotificationSkippedUpdated),
            ("LockSynchronization", null, CoveragePlanLogActionEnum.LockSynchronizationUpdated)
        };

        List<CoveragePlanLogValueObject> output = [];

        foreach (var (propertyName, nestedPropertyName, action) in propertyDefinitions)
        {
            // Old and new values are compared as strings, read by reflection using the names in
            // the table above. A renamed property makes GetProperty return null, so both sides
            // become empty, compare equal, and the change is never logged. A nested value is read
            // by fetching the outer object a second time. If the outer object is null on either
            // side, that side becomes an empty string.
            var oldValue = nestedPropertyName == null
                ? entity.GetType().GetProperty(propertyName)?.GetValue(entity)?.ToString() ?? string.Empty
                // The plan's copy holds the id under its own name (Currency.CurrencyId), the args under Id.
                : entity.GetType().GetProperty(propertyName)?.GetValue(entity)?.GetType().GetProperty(nestedPropertyName == "Id" ? propertyName + "Id" : nestedPropertyName)?.GetValue(entity.GetType().GetProperty(propertyName)?.GetValue(entity))?.ToString() ?? string.Empty;

            // A property left null in args keeps the entity value, so it logs nothing, except the
            // three price lists, which a null clears. The args side is read the same way as above.
            if (args.GetType().GetProperty(propertyName)?.GetValue(args) == null && !propertyName.EndsWith("CoveragePlan")) continue;
            var newValue = nestedPropertyName == null
                ? args.GetType().GetProperty(propertyName)?.GetValue(args)?.ToString() ?? string.Empty
                : args.GetType().GetProperty(propertyName)?.GetValue(args)?.GetType().GetProperty(nestedPropertyName)?.GetValue(args.GetType().GetProperty(propertyName)?.GetValue(args))?.ToString() ?? string.Empty;

            // This string comparison relies on ToString. Types whose ToString does not reflect
            // their value will compare unequal on every update and be logged each time.
            if (oldValue != newValue)
            {
                output.Add(CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
                {
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    LogType = LogTypeEnum.Grammatical,
                    CreationTime = DateTime.UtcNow,
                    CreatorName = CurrentUser.UserName,
                    CoveragePlanId = entity.Id,
                    CoveragePlanCode = entity.Code,
                    CoveragePlanName = entity.Name,
                    ChangedValue = nestedPropertyName ?? propertyName,
                    OldValue = propertyName == "CoveragePercentage" || nestedPropertyName == "CoveragePercentage" || nestedPropertyName == "DiscountPercentage" ? $"{oldValue}%" : oldValue,
                    UpdatedValue = propertyName == "CoveragePercentage" || nestedPropertyName == "CoveragePercentage" || nestedPropertyName == "DiscountPercentage" ? $"{newValue}%" : newValue,
                    Action = action,
                    ActionDescription = Localizer[$"{nameof(CoveragePlanLogActionEnum)}:{(byte)action}"]
                }));
            }
        }

        return output;
    }

    /// <summary>
    /// Creates coverage plan logs, for the changes made in the Coverage Plan, as a List
    /// </summary>
    /// <param name="entity">A CoveragePlanEntity</param>
    /// <param name="args">The input is of UpdateCoveragePlanArgs type</param>
    private List<CoveragePlanLogValueObject> CreateCoveragePlanBooleanPropertiesLogs(
                                            CoveragePlanEntity entity,
                                            UpdateCoveragePlanArgs args)
    {
        // Each key must match a property name on both the entity and UpdateCoveragePlanArgs. The
        // inner map chooses the action according to the new boolean value.
        var propertyDefinitions = new Dictionary<string, Dictionary<bool, CoveragePlanLogActionEnum>>
    {
        { "Active", new Dictionary<bool, CoveragePlanLogActionEnum>
            {
                { true, CoveragePlanLogActionEnum.Activation },
                { false, CoveragePlanLogActionEnum.Deactivation }
            }
        }
    };

        List<CoveragePlanLogValueObject> output = [];

        foreach (var propertyName in propertyDefinitions.Keys)
        {
            var oldValue = entity.GetType().GetProperty(propertyName)?.GetValue(entity)?.ToString();
            var newValue = args.GetType().GetProperty(propertyName)?.GetValue(args)?.ToString();

            // A null argument keeps the current value, so it logs nothing.
            if (newValue != null && oldValue != newValue)
            {
                var newValueBoolean = bool.TryParse(newValue, out var result) && result;

                if (propertyDefinitions[propertyName].TryGetValue(newValueBoolean, out var action))
                {
                    output.Add(CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
                    {
                        CreatorId = CurrentUser.Id ?? Guid.Empty,
                        LogType = LogTypeEnum.Grammatical,
                        CreationTime = DateTime.UtcNow,
                        CreatorName = CurrentUser.UserName,
                        CoveragePlanId = entity.Id,
                        CoveragePlanCode = entity.Code,
                        CoveragePlanName = entity.Name,
                        Action = action,
                        ActionDescription = Localizer[$"{nameof(CoveragePlanLogActionEnum)}:{(byte)action}"]
                    }));
                }
            }
        }

        return output;
    }
    #endregion
}
