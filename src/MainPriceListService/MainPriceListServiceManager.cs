/*
 * Keeps the rows that link a service, with its price, to a main price list, and publishes local
 * events for each change. Apart from UpdateMainPriceListsServiceAsync, every write method calls
 * the repository and publishes a MainPriceListServiceActionDoneEto audit record, followed by an
 * event for that kind of change: added, removed, price changed, uploaded, raise applied or
 * discount applied. Tenant and user details in these events come from the inherited CurrentTenant
 * and the injected ICurrentUser. Most failures come back as FluentResults failures; DeleteAsync
 * instead throws a BusinessException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using gardenor.lims.EntityExtensions;
using gardenor.lims.adminpanel.Args.MainPriceListService;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalEventArgs.MainPriceListService;
using gardenor.lims.adminpanel.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using Microsoft.Extensions.Logging;
using Volo.Abp;

namespace gardenor.lims.adminpanel.MainPriceListService;

public class MainPriceListServiceManager : DomainService, IMainPriceListServiceManager, ITransientDependency
{
    private readonly IMainPriceListServiceRepository MainPriceListServiceRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    /// <summary>
    /// Used for the localized error messages and for the audit record's action description.
    /// </summary>
    private IStringLocalizer<adminpanelResource> Localizer;

    public MainPriceListServiceManager(
        IMainPriceListServiceRepository mainPriceListServiceRepository,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IStringLocalizer<adminpanelResource> localizer
        )
    {
        MainPriceListServiceRepository = mainPriceListServiceRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }

    public async Task<Result<MainPriceListServiceEntity>> GetAsync(Guid id)
    {
        MainPriceListServiceEntity entity = await MainPriceListServiceRepository.GetAsync(id);
        return Result.Ok(entity);
    }

    public async Task<Result<IQueryable<MainPriceListServiceEntity>>> GetQueryableByMainPriceListIdAsync(MainPriceListServiceCreateFilteredQueryArgs args)
    {
        IQueryable<MainPriceListServiceEntity> queryable = await GetQueryableAsync();
        // Only builds the filter; the query does not run until the caller enumerates it.
        queryable = queryable.Where(q => q.MainPriceList.Id == args.MainPriceListId);
        return Result.Ok(queryable);
    }

    public async Task<Result<MainPriceListServiceEntity>> CreateAsync(MainPriceListServiceEntity entity)
    {
        // A list may hold a given service only once, so a second row for the same list and service
        // pair is refused with a localized failure before anything is inserted.
        if (await IsMainPriceListServiceExists(entity.MainPriceList.Id, entity.Service.Id))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Main Price List", $"service '{entity.Service.Name}'"]);

        await MainPriceListServiceRepository.InsertAsync(entity);
        // The audit record gets the new entity, so its service fields are filled and its old price
        // is the price just inserted.
        await MainPriceListServiceActionDoneLocalEventAsync(entity.MainPriceList.Id, MainPriceListLogActionEnum.Add, entity);
        await MainPriceListServiceAddedLocalEventAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<MainPriceListServiceEntity>> UpdateServicePriceAsync(Guid id, decimal newPrice)
    {
        var entity = await MainPriceListServiceRepository.GetAsync(id);
        // The audit record is published before UpdatePrice so that ServiceOldPrice still holds the
        // current price, with newPrice sent beside it. For example, 100 changed to 120 logs an old
        // price of 100 and an updated price of 120. Moving this line below UpdatePrice would log
        // 120 as both.
        await MainPriceListServiceActionDoneLocalEventAsync(entity.MainPriceList.Id, MainPriceListLogActionEnum.Update, entity, newPrice);
        entity.UpdatePrice(newPrice);
        MainPriceListServiceEntity updatedEntity = await MainPriceListServiceRepository.UpdateAsync(entity);
        // Built from the entity the repository returns, and uses that entity's own TenantId rather
        // than CurrentTenant.
        await PublishMainPriceListServicePriceUpdatedEventAsync(updatedEntity);
        return Result.Ok(updatedEntity);
    }

    public async Task<Result> UpdateMainPriceListsServiceAsync(UpdateServiceValueObjectArgs args)
    {
        try
        {
            await MainPriceListServiceRepository.UpdateMainPriceListsServiceAsync(args);
            return Result.Ok();
        }
        catch (Exception ex)
        {
            // Any repository exception becomes a failed result carrying only its message, so
            // callers never see it thrown.
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result> UpdateManyMainPriceServicesAsync(Guid mainPriceListId, List<MainPriceListServiceEntity> entities)
    {
        // An empty upload returns success at once. It deletes none of the list's existing rows and
        // publishes no events.
        if (!entities.Any())
            return Result.Ok();

        try
        {
            //remove old services from main price list
            List<MainPriceListServiceEntity> mainPriceListServices = 
                (await MainPriceListServiceRepository.GetQueryableAsync())
                .Where(x => x.MainPriceList.Id == mainPriceListId)
                .ToList();
            // The old rows are deleted before the new ones are inserted, so the same
            // list-and-service pairs can be loaded again without clashing with the old rows; if
            // the insert throws, the old rows are put back.
            await MainPriceListServiceRepository.BulkDeleteAsync(mainPriceListServices);
            try
            {
                await MainPriceListServiceRepository.BulkInsertAsync(entities);
            }
            catch
            {
                // The rows deleted above are written back before the exception is rethrown. The
                // outer catch then turns it into a failed result. If this restore also throws, the
                // restore's message is the one returned.
                await MainPriceListServiceRepository.BulkInsertAsync(mainPriceListServices);
                throw;
            }
            // The upload audit record carries no service, so its service and price fields stay
            // null.
            await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.Upload);
            await PublishMainPriceListServicePriceUploadedEventAsync(mainPriceListId);
            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    public async Task<Result> RaiseMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal raisePercentage)
    {
        // Rows are read without tracking, so the price changes below are saved only through the
        // bulk call, not by change tracking.
        var entities = (await MainPriceListServiceRepository
            .GetQueryableAsync())
            .AsNoTracking()
            .Where(x => x.MainPriceList.Id == mainPriceListId).ToList();

        if (entities == null)
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:422", "Raise"]);
        }

        foreach (var entity in entities)
        {
            // Adds the percentage of the current price. For example, 200 with a raise of 10 gives
            // 200 + 200 * 10 / 100 = 220.
            decimal newPrice = entity.ServicePrice + (entity.ServicePrice * raisePercentage / 100);
            entity.UpdatePrice(newPrice);
        }

        // When the list has no rows, this runs on an empty list, and the audit and raise events
        // are still published.
        await MainPriceListServiceRepository.BulkInsertOrUpdateAsync(entities);
        // Only the percentage is logged. There are no per-service old or new prices.
        await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.Raise, raisePercentage: raisePercentage);
        await MainPriceListRaiseAppliedLocalEventAsync(mainPriceListId, raisePercentage);
        return Result.Ok();
    }

    public async Task<Result> DiscountMainPriceListServicesPriceAsync(Guid mainPriceListId, decimal discountPercentage)
    {
        var entities = (await MainPriceListServiceRepository
            .GetQueryableAsync())
            .AsNoTracking()
            .Where(x => x.MainPriceList.Id == mainPriceListId).ToList();

        if (entities == null)
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:422", "Discount"]);
        }

        foreach (var entity in entities)
        {
            // Subtracts the percentage of the current price. For example, 200 with a discount of
            // 15 gives 200 - 30 = 170.
            decimal newPrice = entity.ServicePrice - (entity.ServicePrice * discountPercentage / 100);
            entity.UpdatePrice(newPrice);
        }

        await MainPriceListServiceRepository.BulkInsertOrUpdateAsync(entities);
        // The argument name follows the helper's own spelling of the parameter.
        await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.Discount, discountPersentage: discountPercentage);
        await MainPriceListDiscountAppliedLocalEventAsync(mainPriceListId, discountPercentage);
        return Result.Ok();
    }

    public async Task DeleteAsync(Guid id)
    {
        MainPriceListServiceEntity entity = await MainPriceListServiceRepository.GetAsync(id);
        if (entity == null)
        {
            throw new BusinessException(Localizer["ErrorCode:Adminpanel:414", "Main Price List Service", id], "ErrorCode:Adminpanel:414", null, null, LogLevel.Warning);
        }

        await MainPriceListServiceRepository.DeleteAsync(id);
        // The entity loaded before the delete supplies the list, the service and the old price for
        // the audit record.
        await MainPriceListServiceActionDoneLocalEventAsync(entity.MainPriceList.Id, MainPriceListLogActionEnum.Delete, entity);
        // The removed event carries only ids, service first and then list.
        await MainPriceListServiceRemovedLocalEventAsync(entity.Service.Id, entity.MainPriceList.Id);
    }

    public async Task<Result> DeleteMainPriceListsServiceAsync(Guid serviceId)
    {
        var entities = (await MainPriceListServiceRepository.GetQueryableAsync())
            .AsNoTracking()
            .Where(x => x.Service.Id == serviceId)
            .ToList();

        // The rows are read into a list before the repository delete below, which would leave a
        // query finding no rows.
        if (entities.Any())
        {
            // Every row here has the same service id, so the first row stands for all of them.
            MainPriceListServiceValueObject service = entities.Select(x => x.Service).First();
            // One id per matching row. Each id gets its own audit record and removed event in the
            // loop below.
            List<Guid> mainPriceListIds = entities.Select(x => x.MainPriceList.Id).ToList();

            // A single repository call removes the service from every list at once.
            await MainPriceListServiceRepository.DeleteMainPriceListsServiceAsync(serviceId);
            foreach (var mainPriceListId in mainPriceListIds)
            {
                // Each price list's audit entry carries that list's own row and old price.
                await MainPriceListServiceActionDoneLocalEventAsync(mainPriceListId, MainPriceListLogActionEnum.Delete, entities.First(x => x.MainPriceList.Id == mainPriceListId));
                // When no rows matched, the method reaches the Ok below without publishing any
                // event.
                await MainPriceListServiceRemovedLocalEventAsync(serviceId, mainPriceListId);
            }
        }

        return Result.Ok();
    }

    /// <summary>
    /// Gives direct access to every row, with no list filter applied.
    /// </summary>
    public async Task<IQueryable<MainPriceListServiceEntity>> GetQueryableAsync()
    {
        return await MainPriceListServiceRepository.GetQueryableAsync();
    }

    private async Task<bool> IsMainPriceListServiceExists(Guid mainPriceListId, Guid serviceId)
    {
        // Checks the pair in the store, so it does not see rows added in memory but not yet saved.
        return await MainPriceListServiceRepository
            .AnyAsync(x => x.MainPriceList.Id == mainPriceListId &&
                x.Service.Id == serviceId);
    }

    /// <summary>
    /// Copies the service's codes, name, type and flags together with the price, so handlers can
    /// use the event without loading the service.
    /// </summary>
    private async Task MainPriceListServiceAddedLocalEventAsync(MainPriceListServiceEntity entity)
    {

        // The tenant comes from the current context, not from the entity.
        await LocalEventBus.PublishAsync(new MainPriceListServiceAddedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            MainPriceListId = entity.MainPriceList.Id,
            ServiceId = entity.Service.Id,
            ServiceCode = entity.Service.Code,
            ServiceHISCode = entity.Service.HISCode,
            ServiceName = entity.Service.Name,
            ServicePrice = entity.ServicePrice,
            ServiceType = entity.Service.ServiceType,
            Taxable = entity.Service.Taxable,
            Discountable = entity.Service.Discountable,
            PreAuthorization = entity.Service.PreAuthorization,
            Refundable = entity.Service.Refundable,
            IsPrintable = entity.Service.IsPrintable,
            IsProfile = entity.Service.IsProfile,
            IsActive = entity.Service.IsActive,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Main Price List Service Added Local Event In AdminPanel Module Published");
    }

    private async Task MainPriceListServiceRemovedLocalEventAsync(Guid serviceId, Guid mainPriceListId)
    {
        await LocalEventBus.PublishAsync(new MainPriceListServiceRemovedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            MainPriceListId = mainPriceListId,
            ServiceId = serviceId,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Main Price List Service Removed Local Event In AdminPanel Module Published");
    }

    private async Task PublishMainPriceListServicePriceUpdatedEventAsync(MainPriceListServiceEntity entity)
    {
        // Sends the price held by the entity after the update.
        await LocalEventBus.PublishAsync(new MainPriceListServicePriceChangedLocalEto
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            MainPriceListId = entity.MainPriceList.Id,
            ServiceId = entity.Service.Id,
            ServicePrice = entity.ServicePrice,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Main Price List Active Status Changed In AdminPanel Module Published");

    }

    private async Task PublishMainPriceListServicePriceUploadedEventAsync(Guid mainPriceListId)
    {
        // Carries only the list id, so handlers must reload that list's services to see what was
        // uploaded.
        await LocalEventBus.PublishAsync(new MainPriceListServicesUploadedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            MainPriceListId = mainPriceListId,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Main Price List Services Uploaded In AdminPanel Module Published");

    }

    private async Task MainPriceListRaiseAppliedLocalEventAsync(Guid mainPriceListId, decimal raisePercentage)
    {
        // Carries the percentage rather than the new prices.
        await LocalEventBus.PublishAsync(new MainPriceListRaiseAppliedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            MainPriceListId = mainPriceListId,
            RaisePercentage = raisePercentage,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Main Price List Applied Price Raise Local Event In AdminPanel Module Published");
    }

    private async Task MainPriceListDiscountAppliedLocalEventAsync(Guid mainPriceListId, decimal discountPercentage)
    {
        // Like the raise event, this carries only the list and the percentage.
        await LocalEventBus.PublishAsync(new MainPriceListDiscountAppliedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            MainPriceListId = mainPriceListId,
            DiscountPercentage = discountPercentage,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Main Price List Applied Price Discount Local Event In AdminPanel Module Published");
    }

    /// <summary>
    /// Shared audit helper. Every optional argument left out becomes a null field in the record, so
    /// one record shape serves single-row actions, list-wide upload, raise and discount.
    /// </summary>
    private async Task MainPriceListServiceActionDoneLocalEventAsync(
        Guid mainPriceListId,
        MainPriceListLogActionEnum action,
        MainPriceListServiceEntity? mainPriceListService = null,
        decimal? serviceUpdatedPrice = null,
        decimal? raisePercentage = null,
        decimal? discountPersentage = null)
    {
        // Published without a log line, unlike the other helpers.
        await LocalEventBus.PublishAsync(new MainPriceListServiceActionDoneEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            MainPriceListId = mainPriceListId,
            Action = action,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName,
            CreationTime = DateTime.UtcNow,
            ServiceId = mainPriceListService?.Service.Id,
            ServiceCode = mainPriceListService?.Service.Code,
            ServiceName = mainPriceListService?.Service.Name,
            ServiceHISCode = mainPriceListService?.Service.HISCode,
            RaisePercentage = raisePercentage,
            DiscountPersentage = discountPersentage,
            ServiceOldPrice = mainPriceListService?.ServicePrice,
            ServiceUpdatedPrice = serviceUpdatedPrice,
            ActionDescription = Localizer[$"MainPriceListLogActionEnum:{((int)action)}"],
            LogType = LogTypeEnum.Trivial,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        });
    }
}
