/*
 * Wraps a phlebotomist repository and a localizer for lookups, filtered queries, deletes, and
 * creation of one or many records. CreateAsync funnels into CreateManyAsync. That method gathers
 * every requested name that is already stored or repeated within the request, and returns one
 * localized 410 error per such name before anything is inserted. Queries are deferred, so callers
 * compose and run them.
 */
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Phlebotomist;

/// <summary>
/// Domain service for phlebotomists: lookup, filtering by name and user, and creation of one or
/// many that fails with a localized error for each name already taken.
/// </summary>
public class PhlebotomistManager(
    IRepository<PhlebotomistEntity, Guid> phlebotomistRepository,
    IStringLocalizer<adminpanelResource> localizer
    ) : DomainService, IPhlebotomistManager
{
    private readonly IRepository<PhlebotomistEntity, Guid> PhlebotomistRepository = phlebotomistRepository;
    private IStringLocalizer<adminpanelResource> Localizer = localizer;

    public async Task<Result<PhlebotomistEntity>> GetAsync(Guid id)
    {
        // Always Result.Ok; ABP's GetAsync throws EntityNotFoundException for an unknown id
        // instead of returning a failure.
        return Result.Ok(await PhlebotomistRepository.GetAsync(id, includeDetails: true));
    }

    public async Task<Result<PhlebotomistEntity>> CreateAsync(PhlebotomistEntity entity)
    {
        // Wraps the entity in a one-element list. ToResult carries the batch's errors over, or
        // returns the entity as the value on success.
        return (await CreateManyAsync([entity])).ToResult(entity);
    }

    /// <summary>
    /// Nothing is inserted when any name is taken, in the database or twice in the list.
    /// </summary>
    public async Task<Result> CreateManyAsync(List<PhlebotomistEntity> entities)
    {
        var names = entities.Select(x => x.Name).ToList();
        // The first part is names already stored; the Union adds names repeated in the request and
        // removes duplicates. Example: request ["A","B","A"] with "B" stored gives ["B","A"], so
        // two errors result. An empty request gives no taken names.
        var takenNames = (await PhlebotomistRepository.GetQueryableAsync())
            .Where(x => names.Contains(x.Name)).Select(x => x.Name).ToList()
            .Union(names.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key))
            .ToList();
        if (takenNames.Count > 0)
            return Result.Fail(takenNames.Select(name => Localizer["ErrorCode:Adminpanel:410", "Phlebotomist", $"name '{name}'"].Value));

        // Reached only with no conflicts; an empty list is passed through as is.
        await PhlebotomistRepository.InsertManyAsync(entities);
        return Result.Ok();
    }

    public async Task<Result<IQueryable<PhlebotomistEntity>>> CreateFilteredQuery(string name = null, Guid? userId = null)
    {
        // A null name or userId skips that filter. The name match is trimmed, case-insensitive and
        // by substring, while userId must match exactly.
        var filteredQuery = (await PhlebotomistRepository.GetQueryableAsync())
            .WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name.Trim().ToLower()))
            .WhereIf(userId != null, r => r.UserId == userId);
        return Result.Ok(filteredQuery);
    }

    public async Task DeleteAsync(Guid id)
    {
        await PhlebotomistRepository.DeleteAsync(id);
    }

    public async Task<IQueryable<PhlebotomistEntity>> GetQueryableAsync()
    {
        return await PhlebotomistRepository.GetQueryableAsync();
    }
}
