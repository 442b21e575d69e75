/*
 * Runs the business rules for main price lists on top of a generic repository. Create checks that
 * the code and the name are unique, and update checks that a new name is unique. Edits and
 * activation changes append audit log entries to the entity. Update, activation changes and delete
 * publish local events that are held until the unit of work completes. The query methods return
 * unexecuted IQueryable values, so callers can still filter, project or page them.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using gardenor.lims.adminpanel.Args.MainPriceList;
using gardenor.lims.adminpanel.Localization;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using FluentResults;
using Microsoft.EntityFrameworkCore;
using gardenor.lims.adminpanel.LocalEventArgs.MainPriceList;

namespace gardenor.lims.adminpanel.MainPriceList
{
    /// <summary>
    /// Most rule failures come back as a FluentResults Result rather than an exception; DeleteAsync
    /// throws a BusinessException instead when the id is missing.
    /// </summary>
    public class MainPriceListManager : DomainService, IMainPriceListManager
    {
        private readonly IRepository<MainPriceListEntity, Guid> MainPriceListRepository;
        private readonly ILocalEventBus LocalEventBus;
        private readonly ICurrentUser CurrentUser;
        /// <summary>
        /// Supplies both the error messages and the log action descriptions; keys given extra
        /// arguments fill placeholders in the localized text.
        /// </summary>
        private IStringLocalizer<adminpanelResource> Localizer { get; set; }
        public MainPriceListManager(
             IRepository<MainPriceListEntity, Guid> mainPriceListRepository,
             ILocalEventBus localEventBus, 
             ICurrentUser currentUser,
             IStringLocalizer<adminpanelResource> localizer)
        {
            this.MainPriceListRepository=mainPriceListRepository;
            LocalEventBus = localEventBus;
            CurrentUser = currentUser;
            Localizer = localizer;
        }

        /// <summary>
        /// ABP's repository GetAsync throws EntityNotFoundException for an unknown id, so this
        /// never returns a failed Result.
        /// </summary>
        public async Task<Result<MainPriceListEntity>> GetAsync(Guid id)
        {
            return Result.Ok(await MainPriceListRepository.GetAsync(id));
        }

        /// <summary>
        /// Filters whose argument is null or whitespace are skipped. Code and name match as
        /// trimmed, lower-cased substrings, so code " ab " matches a stored "XABC". activeStatus
        /// must match exactly.
        /// </summary>
        public async Task<Result<IQueryable<MainPriceListEntity>>> CreateFilteredQuery(
         string? code = null,
         string? name = null,
           bool? activeStatus = null)
        {
            var filteredQuery = (await MainPriceListRepository.GetQueryableAsync())
                .WhereIf(!string.IsNullOrWhiteSpace(code), p => p.Code.Trim().ToLower().Contains(code.Trim().ToLower()))
                .WhereIf(!string.IsNullOrWhiteSpace(name), p => p.Name.Trim().ToLower().Contains(name.Trim().ToLower()))
                .WhereIf(activeStatus.HasValue, p => p.ActiveStatus == activeStatus);

            // Nothing has been executed yet; the query runs only when the caller enumerates it.
            return Result.Ok(filteredQuery);
        }
        /// <summary>
        /// Returns the repository query with no filters applied.
        /// </summary>
        public async Task<IQueryable<MainPriceListEntity>> GetQueryableAsync()
        {
            return await MainPriceListRepository.GetQueryableAsync();

        }

        public async Task<Result<IQueryable<MainPriceListLogValueObject>>> GetMainPriceListLogListByMainPriceListIdAsync(Guid id)
        {
            // The query is read-only, so AsNoTracking skips change tracking. SelectMany flattens
            // the logs of the matching list, so an unknown id yields an empty sequence rather than
            // a failure.
            return Result.Ok((await MainPriceListRepository.GetQueryableAsync())
                  .AsNoTracking()
                  .Where((x) => x.Id == id)
                  .SelectMany(x => x.MainPriceListLogs)
                  );
        }

        public async Task<Result<MainPriceListEntity>> CreateAsync(MainPriceListEntity entity)
        {
            // Code is checked before name, so when both clash only the code error is returned.
            // These checks use exact equality, unlike the case-insensitive substring search in
            // CreateFilteredQuery.
            if (await IsCodeExists(entity.Code))
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Main Price List", $"code '{entity.Code}'"]);
            if (await IsNameExists(entity.Name))
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Main Price List", $"name '{entity.Name}'"]);

            // Create adds no log entry and publishes no event.
            await MainPriceListRepository.InsertAsync(entity);

            return Result.Ok(entity);
        }

        /// <summary>
        /// Each of name and note is applied only when it is not null or whitespace, and each
        /// applied field adds its own log entry. Passing both gives two entries.
        /// </summary>
        public async Task<Result<MainPriceListEntity>> UpdateAsync(MainPriceListEntity entity, string? name = null, string? note = null)
        {
            // Validation runs before any mutation, so a failed update leaves the entity unchanged.
            if (await NotValidNameForUpdate(entity.Name, name))
                return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Main Price List", "name '" + name + "'"]);

            // A name equal to the current one skips the uniqueness lookup but still passes this
            // test. For example, with current name "A" and name "A", the name is reassigned and an
            // Edited entry is logged.
            if (!string.IsNullOrWhiteSpace(name))
            {
                entity.Name = name;
                entity.AddMainPriceListLog(
                    MainPriceListLogValueObject.Create(
                   new CreateMainPriceListLogArgs
                   {
                       MainPriceListId = entity.Id,
                       MainPriceListCode = entity.Code,
                       MainPriceListName = entity.Name,
                       Action = gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.Edited,
                       CreatorId = CurrentUser.Id ?? Guid.Empty,
                       CreatorName = CurrentUser.UserName,
                       CreationTime = DateTime.UtcNow,
                       ActionDescription = Localizer[$"MainPriceListLogActionEnum:{(byte)gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.Edited}"],
                       LogType = gardenor.lims.adminpanel.Enums.LogTypeEnum.InfoLog
                   }));
            }

            if (!string.IsNullOrWhiteSpace(note))
            {
                entity.Note = note;
                entity.AddMainPriceListLog(
                    MainPriceListLogValueObject.Create(
                   new CreateMainPriceListLogArgs
                   {
                       MainPriceListId = entity.Id,
                       MainPriceListCode = entity.Code,
                       MainPriceListName = entity.Name,
                       Action = gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.NoteChanged,
                       CreatorId = CurrentUser.Id ?? Guid.Empty,
                       CreatorName = CurrentUser.UserName,
                       CreationTime = DateTime.UtcNow,
                       ActionDescription = Localizer[$"MainPriceListLogActionEnum:{(byte)gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.NoteChanged}"],
                       LogType = gardenor.lims.adminpanel.Enums.LogTypeEnum.InfoLog
                   }));
            }

            // The event is built from the entity that the repository returns.
            var result = await MainPriceListRepository.UpdateAsync(entity);

            await PublishMainPriceListUpdatedLocalEventAsync(result);
            return Result.Ok(result);
        }

        /// <summary>
        /// Mutates the entity and logs the change but does not call the repository, so the change
        /// is saved only if the entity is tracked by the surrounding unit of work.
        /// </summary>
        public async Task<Result> DeactivateMainPriceListAsync(MainPriceListEntity entity)
        {
            // State changes before the event is built, so the event carries the new ActiveStatus.
            entity.Deactivate();
            entity.AddMainPriceListLog(
                MainPriceListLogValueObject.Create(
               new CreateMainPriceListLogArgs
               {
                   MainPriceListId = entity.Id,
                   MainPriceListCode = entity.Code,
                   MainPriceListName = entity.Name,
                   Action = gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.Deactivated,
                   CreatorId = CurrentUser.Id ?? Guid.Empty,
                   CreatorName = CurrentUser.UserName,
                   CreationTime = DateTime.UtcNow,
                   ActionDescription = Localizer[$"MainPriceListLogActionEnum:{(byte)gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.Deactivated}"],
                   LogType = gardenor.lims.adminpanel.Enums.LogTypeEnum.InfoLog
               }));

            // The event is published after the log entry has been added.
            await PublishMainPriceListActiveChangedEventAsync(entity);
            return Result.Ok();
        }

        public async Task<Result> ActivateMainPriceListAsync(MainPriceListEntity entity)
        {
            // Runs Activate before the event is built, so Active in the event reflects the new
            // state.
            entity.Activate();
            entity.AddMainPriceListLog(
                MainPriceListLogValueObject.Create(
               new CreateMainPriceListLogArgs
               {
                   MainPriceListId = entity.Id,
                   MainPriceListCode = entity.Code,
                   MainPriceListName = entity.Name,
                   Action = gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.Activated,
                   CreatorId = CurrentUser.Id ?? Guid.Empty,
                   CreatorName = CurrentUser.UserName,
                   CreationTime = DateTime.UtcNow,
                   ActionDescription = Localizer[$"MainPriceListLogActionEnum:{(byte)gardenor.lims.adminpanel.Enums.MainPriceListLogActionEnum.Activated}"],
                   LogType = gardenor.lims.adminpanel.Enums.LogTypeEnum.InfoLog
               }));
            // Publishes the same event type as deactivation; handlers tell the two apart by its
            // Active value.
            await PublishMainPriceListActiveChangedEventAsync(entity);
            return Result.Ok();
        }

        /// <summary>
        /// Appends a log entry the caller built, without saving it or publishing an event.
        /// </summary>
        public Result<MainPriceListEntity> AddMainPriceListLog(MainPriceListEntity entity, MainPriceListLogValueObject mainPriceListLog)
        {
            entity.AddMainPriceListLog(mainPriceListLog);
            return Result.Ok(entity);
        }

        public async Task DeleteAsync(Guid id)
        {
            // The existence check comes first, so a missing id surfaces as a localized
            // BusinessException with code 414.
            if (!await MainPriceListRepository.AnyAsync(a => a.Id == id))
            {
                throw new BusinessException(message: Localizer["ErrorCode:Adminpanel:414", "Main Price List", id], code: "ErrorCode:Adminpanel:414");
            }
            await MainPriceListRepository.DeleteAsync(id);

           // Only the id is published, because the entity has already been deleted.
           await PublishMainPriceListDeletedLocalEventAsync(id);
        }

        #region private

        /// <summary>
        /// Uses exact name equality and takes the first match. When nothing matches, it returns a
        /// failed Result with the 414 message.
        /// </summary>
        public async Task<Result<MainPriceListEntity>> GetMainPriceListByNameAsync(string name)
        {
            var entity = await (await MainPriceListRepository.GetQueryableAsync())
                 .Where((x) => string.Equals(x.Name, name))
                 .FirstOrDefaultAsync();

            if (entity == null)
            {
                return Result.Fail(Localizer["ErrorCode:Adminpanel:414", "Main Price List", name]);
            }

            return Result.Ok(entity);
        }

        private async Task<bool> IsCodeExists(string code)
        {
            // Exact match on Code across all rows the repository exposes.
            return await MainPriceListRepository.AnyAsync(x => x.Code == code);
        }
        
        private async Task<bool> IsNameExists(string name)
        {
            // Exact match on Name, shared by create and rename validation.
            return await MainPriceListRepository.AnyAsync(x => x.Name == name);
        }

        private async Task<bool> NotValidNameForUpdate(string entityName, string? name)
        {
            // True only when a name is supplied, differs from the current one and already exists.
            // For example, renaming "A" to "B" while "B" exists returns true. A null name returns
            // false without querying.
            return name != null && entityName != name ? await IsNameExists(name) : false;
        }

        private async Task PublishMainPriceListUpdatedLocalEventAsync(MainPriceListEntity entity)
        {
            // onUnitOfWorkComplete holds the event until the current unit of work completes, so
            // handlers see committed data.
            await LocalEventBus.PublishAsync(new MainPriceListUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id ?? Guid.Empty,
                MainPriceListId = entity.Id,
                MainPriceListCode = entity.Code,
                MainPriceListName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }
               , onUnitOfWorkComplete: true
            );

            // Logs once the event has been queued or published; it does not confirm that handlers
            // ran.
            Logger.LogInformation("Main Price List Updated Local Event In AdminPanel Module Published");
        }

        private async Task PublishMainPriceListActiveChangedEventAsync(MainPriceListEntity entity)
        {
            await LocalEventBus.PublishAsync(new MainPriceListActiveChangedLocalEto
            {
                TenantId = entity.TenantId ?? Guid.Empty,
                MainPriceListId = entity.Id,
                Active = entity.ActiveStatus,
                CurrentUser = CurrentUser.ToCustomCurrentUser(),
            }
                , onUnitOfWorkComplete: true
             );
            Logger.LogInformation("Main Price List Active Status Changed In AdminPanel Module Published");
        }

        private async Task PublishMainPriceListDeletedLocalEventAsync(Guid id)
        {
            await LocalEventBus.PublishAsync(new MainPriceListDeletedLocalEto
            {
                TenantId = CurrentTenant.Id ?? Guid.Empty,
                MainPriceListId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }
               , onUnitOfWorkComplete: true
            );

            Logger.LogInformation("Main Price List Deleted Local Event In AdminPanel Module Published");
        }
        #endregion

       

    }
}
