/*
 * Keeps the services attached to coverage plans: it creates, updates, deletes and reprices those
 * rows through the repository, then reports each change as events on the local event bus. Most
 * write paths run in the same order: the repository call first, then one or more audit-log events
 * from the shared helpers at the end of the class, then a created, updated or deleted
 * notification. Every publish uses onUnitOfWorkComplete, so events are held until the unit of work
 * completes. Repricing for plans tied to a main price list uses small pure calculation helpers and
 * skips plans whose LockSynchronization flag is set. Most public methods return FluentResults
 * values, while DeleteAsync throws a BusinessException for a missing id.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.CoveragePlanService;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.LocalEventArgs.CoveragePlanService;
using gardenor.lims.adminpanel.LocalEventArgs.CoveragePlan;
using gardenor.lims.adminpanel.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Local;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Users;
using Volo.Abp.EventBus;

namespace gardenor.lims.adminpanel.CoveragePlanService;

/// <summary>
/// As an ITransientDependency, a new instance is created for each resolution. Logger and
/// CurrentTenant come from the DomainService base class and are used by every event and log line
/// below.
/// </summary>
public class CoveragePlanServiceManager : DomainService, ICoveragePlanServiceManager, ITransientDependency
{
    private readonly ICoveragePlanServiceRepository Repository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly IStringLocalizer<adminpanelResource> Localizer;
    /// <summary>
    /// Supplies CreatorId, CreatorName and the CurrentUser snapshot on each log event. A caller
    /// without an id is recorded as Guid.Empty.
    /// </summary>
    private readonly ICurrentUser CurrentUser;

    public CoveragePlanServiceManager(
        ICoveragePlanServiceRepository repository,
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
    /// Any exception from the repository, including ABP's not-found exception for an unknown id,
    /// becomes a failed result carrying only the exception message. No stack trace or type is kept.
    /// </summary>
    public async Task<Result<CoveragePlanServiceEntity>> GetAsync(Guid id)
    {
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
    /// Hands back the repository's queryable without running it. Filtering and execution are left
    /// to the caller.
    /// </summary>
    public async Task<IQueryable<CoveragePlanServiceEntity>> GetQueryableAsync()
    {
        return await Repository.GetQueryableAsync();
    }

    /// <summary>
    /// Rejects a second row for the same plan and service pair with the localized 410 message and
    /// writes nothing in that case. Unlike GetAsync, exceptions from the insert or the publishes
    /// are not caught here. entity.CoveragePlan and entity.Service must be set, because the
    /// duplicate check and the log event both read their ids.
    /// </summary>
    public async Task<Result<CoveragePlanServiceEntity>> CreateAsync(CoveragePlanServiceEntity entity)
    {
        var entityAlreadyExisting = await Repository.AnyAsync(a =>
            a.CoveragePlan.Id == entity.CoveragePlan.Id &&
            a.Service.Id == entity.Service.Id
        );
        if (entityAlreadyExisting)
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Coverage Plan Service", "Service"]);

        await Repository.InsertAsync(entity);

        // The audit event is published after the insert and carries this service's id, code, name
        // and HIS code. Bulk paths publish the same kind of event without these fields.
        await CoveragePlanServiceActionDoneLocalEventAsync(entity.CoveragePlan.Id, CoveragePlanLogActionEnum.ServiceAdded, entity);

        // The notification carries only the row id and tenant id. A host-side call, where
        // CurrentTenant.Id is null, sends Guid.Empty.
        await LocalEventBus.PublishAsync(
                new CoveragePlanServiceCreatedEto
                {
                    CoveragePlanServiceId = entity.Id,
                    TenantId = CurrentTenant.Id ?? Guid.Empty,
                },
                onUnitOfWorkComplete: true);

        Logger.LogInformation("CoveragePlanServiceCreated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(CreateAsync));

        return Result.Ok(entity);
    }

    /// <summary>
    /// Upserts the batch with no duplicate check, then logs a single plan-level event for the whole
    /// batch rather than one event per service. Any exception along the way, including one from the
    /// publishes, becomes a failed result.
    /// </summary>
    public async Task<Result> CreateManyAsync(List<CoveragePlanServiceEntity> entities, Guid coveragePlanId)
    {
        try
        {
            await Repository.BulkInsertOrUpdateAsync(entities);

            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesAdded);

            // The ids are read from the entities after the upsert, so they are the same ids that
            // were just written.
            await LocalEventBus.PublishAsync(
                new ManyCoveragePlanServiceCreatedEto
                {
                    CoveragePlanServiceIds = entities.Select(x => x.Id).ToList(),
                    TenantId = CurrentTenant.Id ?? Guid.Empty,
                },
                onUnitOfWorkComplete: true);

            Logger.LogInformation("ManyCoveragePlanServiceCreatedEto Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(CreateAsync));

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// An empty list returns success before any query runs, so no rows are removed and no log event
    /// is published.
    /// </summary>
    public async Task<Result> UpdateManyCoveragePlanServicesAsync(Guid coveragePlanId, List<CoveragePlanServiceEntity> entities, CoveragePlanServiceAction action)
    {
        if (!entities.Any()) return Result.Ok();
        try
        {
            var query = await Repository.GetQueryableAsync();
            // The current rows are loaded into memory here rather than deleted by query, because
            // the same list must still be at hand to re-insert them if the new insert throws.
            var coveragePlanServices = query.Where(x => x.CoveragePlan.Id == coveragePlanId)
                                            .ToList();

            // This is a replace-all: the plan's current services are removed first and the given
            // list is inserted in their place. The given list must therefore hold the plan's
            // complete intended set. If the insert throws, the old services are put back.
            await Repository.BulkDeleteAsync(coveragePlanServices);
            try
            {
                await Repository.BulkInsertAsync(entities);
            }
            catch
            {
                await Repository.BulkInsertAsync(coveragePlanServices);
                throw;
            }
            // The action is mapped only after the replace has run. An unmapped action throws here,
            // and the outer catch turns that into a failed result even though the new rows are
            // already written.
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, ToCoveragePlanLogActionEnum(action));
            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Before anything changes, the old values are copied into originalValues under the same
    /// property names that GetCoveragePlanServiceUpdatedLogs reads by reflection. Any property
    /// added to the change log needs an entry in that dictionary, in changedProperties and in the
    /// mapping.
    /// </summary>
    public async Task<Result<CoveragePlanServiceEntity>> UpdateAsync(CoveragePlanServiceEntity entity, UpdateCoveragePlanServiceArgs args)
    {
        // Capture original values before update
        var originalValues = new Dictionary<string, object>
        {
            { "ServicePrice", entity.ServicePrice },
            { "InsuranceCoveragePercentage", entity.InsuranceCoveragePercentage },
            { "PatientPercentage", entity.PatientPercentage },
            { "InsuranceCoveragePrice", entity.InsuranceCoveragePrice },
            { "PatientPrice", entity.PatientPrice },
            { "Taxable", entity.Taxable },
            { "Discountable", entity.Discountable },
            { "PreAuthorization", entity.PreAuthorization },
            { "Refundable", entity.Refundable },
            { "RefundablePercentage", entity.RefundablePercentage }
        };

        // Collects the names of properties that were assigned. A name is only a candidate for
        // logging; the log step still compares old and new values, so an assignment that keeps the
        // same value produces no entry.
        HashSet<string> changedProperties = new();

        // Price fields are written from args only when the plan has LockSynchronization set.
        // Without it, the incoming prices and percentages are ignored and only the flags further
        // down are applied.
        if (entity.CoveragePlan.LockSynchronization)
        {
            // The base ServicePrice is editable only for services without a main price list.
            // Services on a price list keep the price that price-list repricing gives them.
            if (NotMainPriceListService(entity.MainPriceList))
            {
                entity.SetServicePrice(args.ServicePrice);
                changedProperties.Add("ServicePrice");
            }

            entity.SetInsuranceCoveragePercentage(args.InsuranceCoveragePercentage);
            changedProperties.Add("InsuranceCoveragePercentage");

            entity.SetPatientPercentage(args.PatientPercentage);
            changedProperties.Add("PatientPercentage");

            entity.SetInsuranceCoveragePrice(args.InsuranceCoveragePrice);
            changedProperties.Add("InsuranceCoveragePrice");

            entity.SetPatientPrice(args.PatientPrice);
            changedProperties.Add("PatientPrice");

            // Marks that the prices of this row were set by hand.
            entity.PriceEditedManually = true;
        }

        // These flags and the refundable percentage are written on every call, whatever the lock
        // state, so args must always carry their intended values.
        entity.Taxable = args.Taxable;
        changedProperties.Add("Taxable");

        entity.Discountable = args.Discountable;
        changedProperties.Add("Discountable");

        entity.PreAuthorization = args.PreAuthorization;
        changedProperties.Add("PreAuthorization");

        entity.Refundable = args.Refundable;
        changedProperties.Add("Refundable");

        entity.SetRefundablePercentage(args.RefundablePercentage);
        changedProperties.Add("RefundablePercentage");

        // The log entries are built from the entity returned by the repository and compared
        // against the snapshot taken before any setter ran.
        var updatedEntity = await Repository.UpdateAsync(entity);

        var logs = GetCoveragePlanServiceUpdatedLogs(
            entity.CoveragePlan.Id,
            updatedEntity,
            originalValues,
            changedProperties);
        // Publishes one manual log event for each property whose formatted value changed. If
        // nothing changed, no event is sent, but the updated notification below is still
        // published.
        await CoveragePlanServiceUpdatedLocalEventAsync(logs);

        await LocalEventBus.PublishAsync(
            new CoveragePlanServiceUpdatedEto
            {
                CoveragePlanServiceId = entity.Id,
                TenantId = CurrentTenant.Id ?? Guid.Empty,
            },
            onUnitOfWorkComplete: true);

        Logger.LogInformation("CoveragePlanServiceUpdated Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(UpdateAsync));

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Builds one manual-type log event for each property that was both assigned and actually
    /// changed. Properties are visited in the mapping's order, so the events come out in that
    /// order.
    /// </summary>
    private List<CoveragePlanServiceActionDoneEto> GetCoveragePlanServiceUpdatedLogs(
        Guid coveragePlanId,
        CoveragePlanServiceEntity updatedEntity,
        Dictionary<string, object> originalValues,
        HashSet<string> changedProperties)
    {
        var propertyToActionMapping = new Dictionary<string, CoveragePlanLogActionEnum>
            {
                { "ServicePrice", CoveragePlanLogActionEnum.ServicePriceUpdated },
                { "InsuranceCoveragePrice", CoveragePlanLogActionEnum.ServiceInsuranceCoveragePriceUpdated },
                { "PatientPrice", CoveragePlanLogActionEnum.ServicePatientPriceUpdated },
                { "InsuranceCoveragePercentage", CoveragePlanLogActionEnum.ServiceInsuranceCoveragePercentageUpdated },
                { "PatientPercentage", CoveragePlanLogActionEnum.ServicePatientPercentageUpdated },
                { "Taxable", CoveragePlanLogActionEnum.ServiceTaxableUpdated },
                { "Discountable", CoveragePlanLogActionEnum.ServiceDiscountableUpdated },
                { "PreAuthorization", CoveragePlanLogActionEnum.ServicePreAuthorizationUpdated },
                { "Refundable", CoveragePlanLogActionEnum.ServiceRefundableUpdated },
                { "RefundablePercentage", CoveragePlanLogActionEnum.ServiceRefundablePercentageUpdated }
            };

        var updatedLogs = new List<CoveragePlanServiceActionDoneEto>();

        foreach (var property in propertyToActionMapping.Keys)
        {
            if (!changedProperties.Contains(property))
                continue;

            // The current value is read by reflection using the property name. A name that is not
            // a property of the entity, or that has no snapshot entry, is skipped without error.
            var propertyInfo = updatedEntity.GetType().GetProperty(property);
            if (propertyInfo == null || !originalValues.ContainsKey(property))
                continue;

            // The two percentage fields are turned into strings with a trailing percent sign, for
            // example 80 becomes "80%". Because the result is a string, FormatValue leaves it as
            // it is, so these two fields are compared by the decimal's default text rather than at
            // five decimals.
            var originalValue = property == "InsuranceCoveragePercentage" || property == "PatientPercentage"
                                ? originalValues[property]?.ToString() + '%'
                                : originalValues[property];
            var newValue = property == "InsuranceCoveragePercentage" || property == "PatientPercentage"
                                ? propertyInfo.GetValue(updatedEntity)?.ToString() + '%'
                                : propertyInfo.GetValue(updatedEntity);

            var originalFormattedValue = FormatValue(originalValue);
            var newFormattedValue = FormatValue(newValue);

            // Other decimals are compared after five-decimal formatting, so 12.5 and 12.50 both
            // give "12.50000" and count as unchanged. Booleans are compared as "True" or "False".
            if (originalFormattedValue != newFormattedValue)
            {
                var action = propertyToActionMapping[property];
                updatedLogs.Add(new CoveragePlanServiceActionDoneEto
                {
                    TenantId = CurrentTenant.Id ?? Guid.Empty,
                    LogType = LogTypeEnum.Manual,
                    CreationTime = DateTime.UtcNow,
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser.UserName,
                    CoveragePlanId = coveragePlanId,
                    ChangedValue = property,
                    OldValue = originalFormattedValue,
                    UpdatedValue = newFormattedValue,
                    ServiceId = updatedEntity.Service.Id,
                    ServiceCode = updatedEntity.Service.Code,
                    ServiceName = updatedEntity.Service.Name,
                    ServiceHISCode = updatedEntity.Service.HISCode,
                    Action = action,
                    ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)action}"],
                    CurrentUser = CurrentUser.ToCustomCurrentUser(),
                });
            }
        }

        return updatedLogs;
    }

    /// <summary>
    /// Wraps the repository's filtered query in a success result. This method never returns a
    /// failure itself.
    /// </summary>
    public async Task<Result<IQueryable<CoveragePlanServiceEntity>>> CreateFilteredQuery(CoveragePlanServiceCreateFilteredQueryArgs args)
    {
        var query = await Repository.CreateServicesFilteredQueryAsync(args);
        return Result.Ok(query);
    }

    /// <summary>
    /// Unlike most methods here, a missing id throws a localized BusinessException, logged at
    /// warning level, instead of returning a failed result.
    /// </summary>
    public async Task DeleteAsync(Guid id)
    {
        var entityExists = await Repository.AnyAsync(a => a.Id == id);
        if (!entityExists) throw new BusinessException(
                message: Localizer["ErrorCode:Adminpanel:414", "Coverage Plan Service", id],
                code: "ErrorCode:Adminpanel:414",
                logLevel: Microsoft.Extensions.Logging.LogLevel.Warning
            );

        // The entity is loaded before the delete because the log event below needs its plan id and
        // service details.
        var entity = await Repository.GetAsync(id);

        await Repository.DeleteAsync(id);

        await CoveragePlanServiceActionDoneLocalEventAsync(entity.CoveragePlan.Id, CoveragePlanLogActionEnum.ServiceRemoved, entity);

        await LocalEventBus.PublishAsync(
                new CoveragePlanServiceDeletedEto { CoveragePlanServiceId = id, TenantId = CurrentTenant.Id ?? Guid.Empty },
                onUnitOfWorkComplete: true);

        Logger.LogInformation("CoveragePlanService Deleted Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(DeleteAsync));
    }

    /// <summary>
    /// Fails only when none of the ids exist. If some exist, the delete is still called with the
    /// full list, and the notification reports every id that was passed in.
    /// </summary>
    public async Task<Result> DeleteManyAsync(Guid coveragePlanId, List<Guid> ids)
    {
        var anyEntityExists = await Repository.AnyAsync(a => ids.Contains(a.Id));
        // The failure message lists all requested ids joined with commas.
        if (!anyEntityExists) return Result.Fail(Localizer["ErrorCode:Adminpanel:414", "Coverage Plan Service", string.Join(",", ids.Select(guid => guid.ToString()))]);

        await Repository.DeleteManyAsync(ids);

        await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesRemoved);

        await LocalEventBus.PublishAsync(
                new CoveragePlanServiceManyDeletedEto { CoveragePlanServiceIds = ids, TenantId = CurrentTenant.Id ?? Guid.Empty },
                onUnitOfWorkComplete: true);
        Logger.LogInformation("CoveragePlanServiceManyDeleted Local Event Published Service: {service}, Method: {method}", nameof(CoveragePlanServiceManager), nameof(DeleteManyAsync));

        return Result.Ok();
    }

    public async Task<Result> CoveragePlanServicesUpdateDataAsync(CreateUpdateCoveragePlanServiceValueObjectArgs args)
    {
        await Repository.ServicesUpdateAsync(args);
        return Result.Ok();
    }

    /// <summary>
    /// Raises every service price on the given price list by raisePercentage across all unlocked
    /// plans, then re-splits each new price between insurer and patient using the price list's
    /// coverage percentage.
    /// </summary>
    public async Task<Result> RaiseMainPriceListServicesPriceAsync(Guid priceListId, decimal raisePercentage)
    {
        var query = await Repository.GetQueryableAsync();
        // MainPriceList must not be null because UpdateServicePrices reads its CoveragePercentage.
        var coveragePlanServices = query.Where(x => x.MainPriceList != null && x.MainPriceList.Id == priceListId && !x.CoveragePlan.LockSynchronization);

        // The plan ids are read in their own query before any price changes, so each affected plan
        // gets exactly one log event.
        var coveragePlanIds = coveragePlanServices
                                .Select(x => x.CoveragePlan.Id)
                                .Distinct()
                                .ToList();

        foreach (var coveragePlanService in coveragePlanServices)
        {
            await UpdateServicePrices(coveragePlanService, raisePercentage: raisePercentage);
        }

        // The query is materialized again here for the bulk write, after the loop above has
        // changed the enumerated rows in place.
        await Repository.BulkUpdateAsync(coveragePlanServices.ToList());

        foreach (var coveragePlanId in coveragePlanIds)
        {
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesPriceUpdated);
        }
        return Result.Ok();
    }

    /// <summary>
    /// Works like the raise method above, but lowers each price by discountPercentage. For example,
    /// 200 with 10 gives 180, before the price is re-split by the coverage percentage.
    /// </summary>
    public async Task<Result> DiscountMainPriceListServicesPriceAsync(Guid priceListId, decimal discountPercentage)
    {
        var query = await Repository.GetQueryableAsync();
        var coveragePlanServices = query.Where(x => x.MainPriceList != null && x.MainPriceList.Id == priceListId && !x.CoveragePlan.LockSynchronization);

        var coveragePlanIds = coveragePlanServices
                                .Select(x => x.CoveragePlan.Id)
                                .Distinct()
                                .ToList();

        foreach (var coveragePlanService in coveragePlanServices)
        {
            await UpdateServicePrices(coveragePlanService, discountPercentage: discountPercentage);
        }

        await Repository.BulkUpdateAsync(coveragePlanServices.ToList());

        foreach (var coveragePlanId in coveragePlanIds)
        {
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesPriceUpdated);
        }
        return Result.Ok();
    }

    /// <summary>
    /// Passes the new code and name for the price list straight to the repository, with no log
    /// event.
    /// </summary>
    public async Task<Result> UpdateCoveragePlanPriceListAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        await Repository.MainPriceListUpdateAsync(priceListId, priceListCode, priceListName);
        return Result.Ok();
    }

    /// <summary>
    /// Sets a new base price for one service on one price list. The price list's discount is
    /// applied first, then the coverage split. For example, price 200, discount 10 and coverage 80
    /// give a service price of 180, an insurance share of 144 and a patient share of 36. No log
    /// event is published here.
    /// </summary>
    public async Task<Result> UpdateCoveragePlanPriceListServicePriceAsync(Guid priceListId, Guid serviceId, decimal servicePrice)
    {
        var query = await Repository.GetQueryableAsync();
        var coveragePlanServices = query.Where(x => x.Service.Id == serviceId
                                        && x.MainPriceList != null
                                        && x.MainPriceList.Id == priceListId
                                        && !x.CoveragePlan.LockSynchronization);
        foreach (var coveragePlanService in coveragePlanServices)
        {
            var discountedServicePrice = CalculateNewServiceDiscountedPrice(servicePrice, coveragePlanService.MainPriceList.DiscountPercentage);
            var serviceCoveragePrices = CalculateNewServiceCoveragePrice(discountedServicePrice, coveragePlanService.MainPriceList.CoveragePercentage);

            coveragePlanService.SetServicePrice(discountedServicePrice);
            coveragePlanService.SetInsuranceCoveragePrice(serviceCoveragePrices.InsuranceCoveragePrice);
            coveragePlanService.SetPatientPrice(serviceCoveragePrices.PatientPrice);
        }

        await Repository.BulkUpdateAsync(coveragePlanServices.ToList());
        return Result.Ok();
    }

    /// <summary>
    /// Passes the updated plan data to the repository, which rewrites it on the stored service
    /// rows.
    /// </summary>
    public async Task<Result> UpdateCoveragePlanValueObjectAsync(CreateUpdateCoveragePlanValueObjectArgs args)
    {
        await Repository.CoveragePlanUpdateAsync(args);
        return Result.Ok();
    }

    /// <summary>
    /// Adds price-list services to plans. An entry is skipped if its plan is locked, if it has no
    /// main price list, or if the same plan and service pair is already stored. Prices are derived
    /// from the price list before each entity is created.
    /// </summary>
    public async Task<Result> AddPriceListServiceAsync(List<CreateCoveragePlanServiceArgs> args)
    {
        // The query is only read from, so change tracking is turned off. Each existence check
        // still runs as a separate database query.
        var query = (await Repository.GetQueryableAsync()).AsNoTracking();
        var entityiesToBeCreated = new List<CoveragePlanServiceEntity>();
        foreach (var coveragePlanServiceArg in args)
        {
            // The check reads stored rows only, and inserts happen after the loop, so two entries
            // for the same pair within one args list are not seen as duplicates of each other.
            if (ServiceAlreadyExistsInTheSameCoveragePlan(query, coveragePlanServiceArg.CoveragePlan.Id, coveragePlanServiceArg.Service.ServiceId)
                || coveragePlanServiceArg.CoveragePlan.LockSynchronization)
                continue;

            if (coveragePlanServiceArg.MainPriceList is null)
                continue;

            var entity = CoveragePlanServiceEntity.Create(AddPriceData(coveragePlanServiceArg));
            entityiesToBeCreated.Add(entity);
        }

        // An empty list still reaches InsertManyAsync, and no log event is published for the added
        // rows.
        await Repository.InsertManyAsync(entityiesToBeCreated);

        return Result.Ok();
    }

    public async Task<Result> DeleteCoveragePlanPriceListServiceAsync(Guid priceListId, Guid serviceId)
    {
        await Repository.DeleteCoveragePlanPriceListServiceAsync(priceListId, serviceId);
        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanPriceListsAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        await Repository.MainPriceListUpdateAsync(priceListId, priceListCode, priceListName);
        return Result.Ok();
    }

    /// <summary>
    /// Removes every service of the listed plans in one bulk delete. A removal log event is then
    /// published for each plan id given, even for a plan that had no services.
    /// </summary>
    public async Task<Result> DeleteCoveragePlanServicesAsync(List<Guid> coveragePlanIds)
    {
        var query = await Repository.GetQueryableAsync();
        var coveragePlanServices = query.Where(x => coveragePlanIds.Contains(x.CoveragePlan.Id));

        await Repository.BulkDeleteAsync(coveragePlanServices.ToList());

        foreach (var coveragePlanId in coveragePlanIds)
        {
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesRemoved);
        }
        return Result.Ok();
    }

    /// <summary>
    /// The rows go in as one batch, and each plan id passed in gets one "many services added"
    /// event. Exceptions, including those from the publishes, become a failed result.
    /// </summary>
    public async Task<Result> BulkInsertAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkInsertAsync(entities);

            foreach (var coveragePlanId in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesAdded);
            }

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Each plan id gets two events, one for added services and one for changed prices, because the
    /// upsert may do either.
    /// </summary>
    public async Task<Result> BulkInsertOrUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkInsertOrUpdateAsync(entities);

            foreach (var coveragePlanId in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesAdded);
                await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesPriceUpdated);
            }

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Each plan id passed in gets one price-updated event after the bulk update. Callers decide
    /// which plans are listed.
    /// </summary>
    public async Task<Result> BulkUpdateAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        try
        {
            await Repository.BulkUpdateAsync(entities);

            foreach (var coveragePlanId in coveragePlanIds)
            {
                await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesPriceUpdated);
            }

            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    /// <summary>
    /// Unlike the other bulk methods, this returns no result, so repository or publish exceptions
    /// reach the caller.
    /// </summary>
    public async Task BulkDeleteAsync(List<CoveragePlanServiceEntity> entities, List<Guid> coveragePlanIds)
    {
        await Repository.BulkDeleteAsync(entities);

        foreach (var coveragePlanId in coveragePlanIds)
        {
            await CoveragePlanServiceActionDoneLocalEventAsync(coveragePlanId, CoveragePlanLogActionEnum.ManyServicesRemoved);
        }
    }

    /// <summary>
    /// Changes the given entity in place and returns the same instance. With neither percentage it
    /// returns the entity untouched. For example, price 100, raise 10 and coverage 80 give 110,
    /// with an insurance share of 88 and a patient share of 22. MainPriceList must be non-null.
    /// </summary>
    private async Task<CoveragePlanServiceEntity> UpdateServicePrices(CoveragePlanServiceEntity coveragePlanService, decimal? raisePercentage = null, decimal? discountPercentage = null)
    {
        if (raisePercentage is null && discountPercentage is null) return coveragePlanService;

        var updatedServicePrice = GetUpdatedServicePrice(coveragePlanService.ServicePrice, raisePercentage, discountPercentage);
        var servicePrices = CalculateNewServiceCoveragePrice(updatedServicePrice, coveragePlanService.MainPriceList.CoveragePercentage);

        coveragePlanService.SetServicePrice(updatedServicePrice);
        coveragePlanService.SetInsuranceCoveragePrice(servicePrices.InsuranceCoveragePrice);
        coveragePlanService.SetPatientPrice(servicePrices.PatientPrice);

        return coveragePlanService;
    }

    /// <summary>
    /// Lowers a price by a percentage: 100 with 10 gives 90. A percentage above 100 gives a
    /// negative price.
    /// </summary>
    private decimal CalculateNewServiceDiscountedPrice(decimal newServicePrice, decimal discountPercentage)
    {
        return newServicePrice * (1m - discountPercentage / 100.0m);
    }

    /// <summary>
    /// Splits a price by the insurer's coverage percentage. The tuple order is patient first, then
    /// insurer. For 200 at 80 coverage, the patient pays 40 and the insurer 160. The two shares add
    /// up to the input.
    /// </summary>
    private (decimal PatientPrice, decimal InsuranceCoveragePrice) CalculateNewServiceCoveragePrice(decimal servicePrice, decimal coveragePercentage)
    {
        decimal patientCoveragePercentage = (100.0m - coveragePercentage) / 100.0m;
        decimal patientCoveragePrice = servicePrice * patientCoveragePercentage;

        decimal insuranceCoveragePrice = servicePrice * (coveragePercentage / 100.0m);

        return (patientCoveragePrice, insuranceCoveragePrice);
    }

    /// <summary>
    /// A raise wins if both percentages are given. 100 raised by 10 gives 110, and 100 discounted
    /// by 10 gives 90.
    /// </summary>
    private decimal GetUpdatedServicePrice(decimal servicePrice, decimal? raisePercentage, decimal? discountPercentage)
    {
        if (raisePercentage != null)
            return servicePrice * (1 + raisePercentage.Value / 100.0m);
        else if (discountPercentage != null)
            return servicePrice * (1 - discountPercentage.Value / 100.0m);
        else
            return servicePrice;
    }

    /// <summary>
    /// Combines the discount and the coverage split and also returns the patient percentage. For
    /// price 100, discount 10 and coverage 70, it gives a service price of 90, a patient percentage
    /// of 30, a patient price of 27 and an insurance price of 63.
    /// </summary>
    private (decimal PatientPrice, decimal InsuranceCoveragePrice, decimal ServicePrice, decimal PatientPercentage) CalculateServicePrices(
        decimal originalServicePrice, decimal discountPercentage, decimal coveragePercentage)
    {
        var servicePriceAfterDiscount = originalServicePrice * (1m - discountPercentage / 100.0m);
        var patientCoveragePercentage = 100.0m - coveragePercentage;
        var patientPrice = servicePriceAfterDiscount * (patientCoveragePercentage / 100.0m);
        var insuranceCoveragePrice = servicePriceAfterDiscount * (coveragePercentage / 100.0m);

        return (
            PatientPrice: patientPrice,
            InsuranceCoveragePrice: insuranceCoveragePrice,
            ServicePrice: servicePriceAfterDiscount,
            PatientPercentage: patientCoveragePercentage
        );
    }

    /// <summary>
    /// Overwrites the price fields on arg in place and returns the same object. The insurance
    /// coverage percentage is left as the caller gave it. arg.MainPriceList must be non-null, which
    /// AddPriceListServiceAsync checks first.
    /// </summary>
    private CreateCoveragePlanServiceArgs AddPriceData(CreateCoveragePlanServiceArgs arg)
    {
        var servicePrices = CalculateServicePrices(arg.ServicePrice,
                                                    arg.MainPriceList.DiscountPercentage,
                                                    arg.MainPriceList.CoveragePercentage);

        var patientPrice = servicePrices.PatientPrice;
        var insuranceCoveragePrice = servicePrices.InsuranceCoveragePrice;
        var servicePrice = servicePrices.ServicePrice;
        var patientPercentage = servicePrices.PatientPercentage;

        arg.ServicePrice = servicePrice;
        arg.InsuranceCoveragePrice = insuranceCoveragePrice;
        arg.PatientPercentage = patientPercentage;
        arg.PatientPrice = patientPrice;

        return arg;
    }

    /// <summary>
    /// A service without a main price list counts as not tied to one.
    /// </summary>
    private bool NotMainPriceListService(CoveragePlanMainPriceListValueObject mainPriceList) => mainPriceList == null;
    private bool IsMainPriceListService(CoveragePlanMainPriceListValueObject mainPriceList) => mainPriceList != null;

    /// <summary>
    /// Runs as its own query each time it is called.
    /// </summary>
    private bool ServiceAlreadyExistsInTheSameCoveragePlan(IQueryable<CoveragePlanServiceEntity> query, Guid coveragPlanId, Guid serviceId)
        => query.Any(x => x.CoveragePlan.Id == coveragPlanId && x.Service.Id == serviceId);

    /// <summary>
    /// Compares the entity's current values with the args by reflection, before any change is
    /// applied. A property missing on either side is skipped.
    /// </summary>
    private List<CoveragePlanServiceActionDoneEto> GetCoveragePlanServiceUpdatedLocalEvents(
        Guid coveragePlanId,
        CoveragePlanServiceEntity coveragePlanService,
        UpdateCoveragePlanServiceArgs args)
    {
        var propertyToActionMapping = new Dictionary<string, CoveragePlanLogActionEnum>
            {
                { "ServicePrice", CoveragePlanLogActionEnum.ServicePriceUpdated },
                { "InsuranceCoveragePrice", CoveragePlanLogActionEnum.ServiceInsuranceCoveragePriceUpdated },
                { "PatientPrice", CoveragePlanLogActionEnum.ServicePatientPriceUpdated },
                { "InsuranceCoveragePercentage", CoveragePlanLogActionEnum.ServiceInsuranceCoveragePercentageUpdated },
                { "PatientPercentage", CoveragePlanLogActionEnum.ServicePatientPercentageUpdated },
                { "Taxable", CoveragePlanLogActionEnum.ServiceTaxableUpdated },
                { "Discountable", CoveragePlanLogActionEnum.ServiceDiscountableUpdated },
                { "PreAuthorization", CoveragePlanLogActionEnum.ServicePreAuthorizationUpdated },
                { "Refundable", CoveragePlanLogActionEnum.ServiceRefundableUpdated },
                { "RefundablePercentage", CoveragePlanLogActionEnum.ServiceRefundablePercentageUpdated }
            };

        var updatedLogs = new List<CoveragePlanServiceActionDoneEto>();

        foreach (var property in propertyToActionMapping.Keys)
        {
            var entityProperty = coveragePlanService.GetType().GetProperty(property);
            var argProperty = args.GetType().GetProperty(property);
            if (entityProperty == null || argProperty == null)
                continue;

            var originalValue = entityProperty.GetValue(coveragePlanService);
            var newValue = argProperty.GetValue(args);

            var originalFormattedValue = FormatValue(originalValue);
            var newFormattedValue = FormatValue(newValue);

            if (originalFormattedValue != newFormattedValue)
            {
                var action = propertyToActionMapping[property];
                updatedLogs.Add(new CoveragePlanServiceActionDoneEto
                {
                    TenantId = CurrentTenant.Id ?? Guid.Empty,
                    LogType = LogTypeEnum.Manual,
                    CreationTime = DateTime.UtcNow,
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser.UserName,
                    CoveragePlanId = coveragePlanId,
                    ChangedValue = property,
                    OldValue = originalFormattedValue,
                    UpdatedValue = newFormattedValue,
                    ServiceId = coveragePlanService.Service.Id,
                    ServiceCode = coveragePlanService.Service.Code,
                    ServiceName = coveragePlanService.Service.Name,
                    ServiceHISCode = coveragePlanService.Service.HISCode,
                    Action = action,
                    ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)action}"],
                    CurrentUser = CurrentUser.ToCustomCurrentUser(),
                });
            }
        }

        return updatedLogs;
    }

    /// <summary>
    /// Decimals are written with five decimals using the current culture, null becomes an empty
    /// string, and any other value uses its own ToString. Comparisons of old and new values depend
    /// on this.
    /// </summary>
    private string FormatValue(object value)
    {
        return value is decimal decimalValue
            ? decimalValue.ToString("F5")
            : value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Publishes the events one at a time in list order, each held until the unit of work
    /// completes.
    /// </summary>
    private async Task CoveragePlanServiceUpdatedLocalEventAsync(
        List<CoveragePlanServiceActionDoneEto> logs)
    {
        foreach (var log in logs)
        {
            await LocalEventBus.PublishAsync(log, onUnitOfWorkComplete: true);
        }
    }

    /// <summary>
    /// Only Insert, InsertOrUpdate and Update are mapped. Any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static CoveragePlanLogActionEnum ToCoveragePlanLogActionEnum(CoveragePlanServiceAction action)
    {
        return action switch
        {
            CoveragePlanServiceAction.Insert => CoveragePlanLogActionEnum.ManyServicesAdded,
            CoveragePlanServiceAction.InsertOrUpdate => CoveragePlanLogActionEnum.ManyServicesChanged,
            CoveragePlanServiceAction.Update => CoveragePlanLogActionEnum.ManyServicesUpdated,
            _ => throw new ArgumentOutOfRangeException(nameof(action), $"Not expected action value: {action}"),
        };
    }

    /// <summary>
    /// Shared system-type log event for plan-level actions. If no entity is passed, all four
    /// service fields are null. ActionDescription is looked up with the enum's numeric value as
    /// part of the localization key.
    /// </summary>
    private async Task CoveragePlanServiceActionDoneLocalEventAsync(Guid coveragePlanId, CoveragePlanLogActionEnum action, CoveragePlanServiceEntity? coveragePlanService = null)
    {
        await LocalEventBus.PublishAsync(new CoveragePlanServiceActionDoneEto()
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            CoveragePlanId = coveragePlanId,
            Action = action,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName,
            CreationTime = DateTime.UtcNow,

            ServiceId = coveragePlanService?.Service.Id,
            ServiceCode = coveragePlanService?.Service.Code,
            ServiceName = coveragePlanService?.Service.Name,
            ServiceHISCode = coveragePlanService?.Service.HISCode,
            ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)action}"],
            LogType = LogTypeEnum.System,

            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        }, onUnitOfWorkComplete: true);
    }
}
