/*
 * Domain service for identity types that enforces name uniqueness on create and rename, builds
 * filtered queries, and deletes entries. Update and delete publish local events with the current
 * user and tenant, deferred until the unit of work completes, so handlers only run after the
 * change is saved. Failures such as a taken name come back as FluentResults failures carrying a
 * localized message, not as exceptions.
 */
using FluentResults;

using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalEventArgs.IdentityType;

namespace gardenor.lims.adminpanel.IdentityType;

public class IdentityTypeManager : DomainService
{

	private readonly ILocalEventBus LocalEventBus;
	private readonly ICurrentUser CurrentUser;
	private readonly IStringLocalizer<adminpanelResource> Localizer;

	private readonly IRepository<IdentityTypeEntity, Guid> IdentityTypeRepository;

	public IdentityTypeManager(
		IRepository<IdentityTypeEntity, Guid> identityTypeRepository,
		IStringLocalizer<adminpanelResource> localizer,
		ILocalEventBus localEventBus,
		ICurrentUser currentUser
		)
	{
		Localizer = localizer;
		LocalEventBus = localEventBus;
		IdentityTypeRepository = identityTypeRepository;
		CurrentUser = currentUser;
	}

	public async Task<Result<IdentityTypeEntity>> CreateAsync(IdentityTypeEntity entity)
	{
		// The uniqueness check is an exact name match; a null or blank name skips it and is
		// inserted as is.
		if (await IsIdentityTypeNameExists(entity.Name))
			return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Identity Type", $"name '{entity.Name}'"]);

		await IdentityTypeRepository.InsertAsync(entity);
		return Result.Ok(entity);
	}

	public async Task<Result<IQueryable<IdentityTypeEntity>>> CreateFilteredQuery(string? name = null)
	{
		// The match is a trimmed, case-insensitive substring test; a null name leaves the query
		// unfiltered, while an empty string matches every row since every name contains it.
		var filteredQuery = (await IdentityTypeRepository.GetQueryableAsync())
		.WhereIf(name != null, r =>
		r.Name.Trim().ToLower().Contains(name.Trim().ToLower()));
		return Result.Ok(filteredQuery);
	}

	public async Task DeleteAsync(Guid id)
	{
        // Loading first makes a missing id fail before the delete, and supplies the entity whose
        // id goes into the event.
        var entity = await IdentityTypeRepository.GetAsync(id);
        await IdentityTypeRepository.DeleteAsync(id);

        // call IdentityTypeDeletedLocalEventHandler locally
        await LocalEventBus.PublishAsync(new IdentityTypeDeletedLocalEto()
        {
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            IdentityTypeId = entity.Id,
        }, onUnitOfWorkComplete: true);
        Logger.LogDebug($"IdentityTypeDeletedLocalEto Published in IdentityTypeManager");
    }

	public async Task<Result<IdentityTypeEntity>> GetAsync(Guid id)
	{
		return Result.Ok(await IdentityTypeRepository.GetAsync(id));
	}

	public async Task<Result<IdentityTypeEntity>> UpdateAsync(IdentityTypeEntity entity, string? name = null)
	{
		// An unchanged name returns early with no update and no event. A null name passes the
		// uniqueness check, keeps the current name, and still saves and publishes an event; for
		// example, renaming 'Passport' with name null leaves 'Passport'.
		if (entity.Name == name)
			return Result.Ok(entity);

		if (await IsIdentityTypeNameExists(name))
			return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Identity Type", $"name '{name}'"]);

		entity.Name = name ?? entity.Name;
		await IdentityTypeRepository.UpdateAsync(entity);

		// call IdentityTypeUpdatedLocalEventHandler locally
		await LocalEventBus.PublishAsync(new IdentityTypeUpdatedLocalEto()
		{
			CurrentUser = CurrentUser.ToCustomCurrentUser(),
			TenantId = CurrentTenant.Id ?? Guid.Empty,
			IdentityTypeId = entity.Id,
			IdentityTypeName = entity.Name
		}, onUnitOfWorkComplete: true);
		Logger.LogDebug($"IdentityTypeUpdatedLocalEto Published in IdentityTypeManager");

		return Result.Ok(entity);
	}

	public async Task<IQueryable<IdentityTypeEntity>> GetQueryableAsync()
	{
		return await IdentityTypeRepository.GetQueryableAsync();
	}

	private async Task<bool> IsIdentityTypeNameExists(string? name = null)
	{
		if (string.IsNullOrWhiteSpace(name))
			return false;

		return await IdentityTypeRepository.AnyAsync(x => x.Name == name);
	}
}
