/*
 * Manages additional-info entities through a single repository and wraps the entities or queries
 * it returns in FluentResults results. The query methods return deferred IQueryable objects that
 * skip their filter when the given id is null, so nothing runs until the caller enumerates them.
 * Only the single-item create path checks the value for duplicates. Both update paths copy the
 * name, the regex and a per-entity-type obligatoriness from the args into the entity's embedded
 * type value object. Only the single-item update publishes a local event, and it holds that event
 * until the unit of work completes.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.LocalEventArgs.AdditionalInfo;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.shared;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace gardenor.lims.adminpanel.AdditionalInfo;

public interface IAdditionalInfoManager : IDomainService
{
    Task<Result<AdditionalInfoEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<AdditionalInfoEntity>>> CreateFilteredQueryAsync(Guid? entityTypeId);
    Task<IQueryable<AdditionalInfoEntity>> GetQueryableAsync();
    Task<Result<AdditionalInfoEntity>> CreateAsync(AdditionalInfoEntity entity);
    Task<Result<List<AdditionalInfoEntity>>> CreateManyAsync(List<AdditionalInfoEntity> entities);
    Task<Result<IQueryable<AdditionalInfoEntity>>> GetListByAdditionalInfoTypeIdAsync(Guid? additionalInfoTypeId);
    Task<Result<AdditionalInfoEntity>> UpdateAsync(AdditionalInfoEntity entity, UpdateAdditionalInfoArgs args);
    Task<Result> UpdateManyAsync(Guid? additionalInfoTypeId, UpdateAdditionalInfoArgs args);
    Task DeleteManyAsync(List<AdditionalInfoEntity> entities);
}

public class AdditionalInfoManager : DomainService, IAdditionalInfoManager
{
    private readonly IRepository<AdditionalInfoEntity, Guid> AdditionalInfoRepository;
    private IStringLocalizer<adminpanelResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public AdditionalInfoManager(IRepository<AdditionalInfoEntity, Guid> additionalInfoRepository,
        IStringLocalizer<adminpanelResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser)
    {
        AdditionalInfoRepository = additionalInfoRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Always returns Ok, because the ABP repository GetAsync throws EntityNotFoundException when
    /// no row has the id, so a missing id shows up as an exception and not as a failed Result.
    /// </summary>
    public async Task<Result<AdditionalInfoEntity>> GetAsync(Guid id)
        => Result.Ok(await AdditionalInfoRepository.GetAsync(id));

    public async Task<Result<IQueryable<AdditionalInfoEntity>>> CreateFilteredQueryAsync(Guid? entityTypeId)
    {
        var query = await AdditionalInfoRepository.GetQueryableAsync();

        // WhereIf adds the predicate only when an id is given, so a null id returns every entity;
        // this filter compares EntityTypeId and not the id inside the type value object.
        var filteredQuery = query.WhereIf(entityTypeId.HasValue,
            x => x.EntityTypeId == entityTypeId);

        return Result.Ok(filteredQuery);
    }

    public async Task<IQueryable<AdditionalInfoEntity>> GetQueryableAsync()
        => await AdditionalInfoRepository.GetQueryableAsync();

    public async Task<Result<AdditionalInfoEntity>> CreateAsync(AdditionalInfoEntity entity)
    {
        // Rejects the insert when any stored entity already has the same AdditionalInfoValue; the
        // localized message uses error key 410 with the entity name and the quoted value as
        // arguments, and nothing is inserted.
        if (await IsAdditionalInfoValueExists(entity.AdditionalInfoValue))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "AdditionalInfo", $"value '{entity.AdditionalInfoValue}'"]);

        await AdditionalInfoRepository.InsertAsync(entity);

        return Result.Ok(entity);
    }

    public async Task<Result<List<AdditionalInfoEntity>>> CreateManyAsync(List<AdditionalInfoEntity> entities)
    {
        // Inserts the whole list in one call with no duplicate-value check, and returns the same
        // list instance that was passed in.
        await AdditionalInfoRepository.InsertManyAsync(entities);

        return Result.Ok(entities);
    }

    public async Task<Result<IQueryable<AdditionalInfoEntity>>> GetListByAdditionalInfoTypeIdAsync(Guid? additionalInfoTypeId)
    {
        IQueryable<AdditionalInfoEntity> query = await AdditionalInfoRepository.GetQueryableAsync();

        // Filters on the id inside the embedded type value object, and a null id leaves the query
        // unfiltered; the query is deferred and runs only when enumerated.
        var filteredQuery = query.WhereIf(additionalInfoTypeId.HasValue,
            x => x.AdditionalInfoType.AdditionalInfoTypeId == additionalInfoTypeId);

        return Result.Ok(filteredQuery);
    }

    /// <summary>
    /// Loads every entity whose type id matches, or all entities when the id is null, applies the
    /// same field rules as UpdateAsync to each one and saves them in one batch; unlike UpdateAsync
    /// it publishes no event and returns Ok even when nothing matched.
    /// </summary>
    public async Task<Result> UpdateManyAsync(Guid? additionalInfoTypeId, UpdateAdditionalInfoArgs args)
    {
        // update all the entities related to the type
        var entities = (await AdditionalInfoRepository.GetQueryableAsync()).WhereIf(additionalInfoTypeId.HasValue,
            x => x.AdditionalInfoType.AdditionalInfoTypeId == additionalInfoTypeId).ToList();

        // ToList above runs the query at once, so every matching row is in memory before this loop
        // changes it.
        entities.ForEach(entity =>
        {
            // A null name or regex in args keeps the current value, so callers only need to send
            // the fields they change.
            entity.AdditionalInfoType.AdditionalInfoTypeName = args.AdditionalInfoTypeName ?? entity.AdditionalInfoType.AdditionalInfoTypeName;
            entity.AdditionalInfoType.ValidationRegex = args.ValidationRegex ?? entity.AdditionalInfoType.ValidationRegex;
            // Each entity takes the obligatoriness for its own one-letter code, so an entity with
            // EntityType "P" gets args.PatientObligatoriness, while a code not listed keeps its
            // current value.
            entity.AdditionalInfoType.Obligatoriness = entity.EntityType switch // get the obligatoriness status based on the entity type
            {
                "U" => args.UserObligatoriness,
                "P" => args.PatientObligatoriness,
                "D" => args.DoctorObligatoriness,
                "H" => args.PhlebotomistObligatoriness,
                "B" => args.BranchObligatoriness,
                "R" => args.RegistrationObligatoriness,
                "I" => args.InsuranceProviderObligatoriness,
                _ => entity.AdditionalInfoType.Obligatoriness
            };
        });

        // The batch update runs only after the loop has changed every loaded entity.
        await AdditionalInfoRepository.UpdateManyAsync(entities);
        return Result.Ok();
    }

    /// <summary>
    /// Changes the given entity's type value object in place by the same rules as UpdateManyAsync,
    /// saves it, and then publishes an update event built from the instance the repository returns.
    /// </summary>
    public async Task<Result<AdditionalInfoEntity>> UpdateAsync(AdditionalInfoEntity entity, UpdateAdditionalInfoArgs args)
    {
        entity.AdditionalInfoType.AdditionalInfoTypeName = args.AdditionalInfoTypeName ?? entity.AdditionalInfoType.AdditionalInfoTypeName;
        entity.AdditionalInfoType.ValidationRegex = args.ValidationRegex ?? entity.AdditionalInfoType.ValidationRegex;
        entity.AdditionalInfoType.Obligatoriness = entity.EntityType switch // get the obligatoriness status based on the entity type
        {
            "U" => args.UserObligatoriness,
            "P" => args.PatientObligatoriness,
            "D" => args.DoctorObligatoriness,
            "H" => args.PhlebotomistObligatoriness,
            "B" => args.BranchObligatoriness,
            "R" => args.RegistrationObligatoriness,
            "I" => args.InsuranceProviderObligatoriness,
            _ => entity.AdditionalInfoType.Obligatoriness
        };

        var updatedEntity = await AdditionalInfoRepository.UpdateAsync(entity);

        // Because onUnitOfWorkComplete is true, the event is held until the surrounding unit of
        // work completes successfully. A null TenantId is sent as Guid.Empty, and EntityId is
        // filled from EntityTypeId.
        await LocalEventBus.PublishAsync(new AdditionalInfoUpdatedLocalEto
        {
            TenantId = updatedEntity.TenantId ?? Guid.Empty,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),

            EntityId = updatedEntity.EntityTypeId,
            AdditionalInfoTypeId = updatedEntity.AdditionalInfoType.AdditionalInfoTypeId,
            EntityType = updatedEntity.EntityType,
            Name = updatedEntity.AdditionalInfoType.AdditionalInfoTypeName,
            ValidationRegex = updatedEntity.AdditionalInfoType.ValidationRegex,
            Obligatoriness = updatedEntity.AdditionalInfoType.Obligatoriness,
        }, onUnitOfWorkComplete: true);

        // With onUnitOfWorkComplete set, this line logs when the event is queued, which comes
        // before any handler runs.
        Logger.LogDebug("AdditionalInfoUpdatedLocalEto Event Published");

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Deletes the given entities in one call, with no checks and no event.
    /// </summary>
    public async Task DeleteManyAsync(List<AdditionalInfoEntity> entities)
        => await AdditionalInfoRepository.DeleteManyAsync(entities);

    #region Private Functions
    /// <summary>
    /// Asks the repository whether any row has exactly this value, and returns true once one
    /// matching row exists.
    /// </summary>
    private async Task<bool> IsAdditionalInfoValueExists(string value)
        => await AdditionalInfoRepository.AnyAsync(x => x.AdditionalInfoValue == value);
    #endregion
}
