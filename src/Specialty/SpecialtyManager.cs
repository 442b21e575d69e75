/*
 * Domain service for specialties that wraps a repository and reports name clashes as failed
 * results with a localized message instead of throwing. Create rejects any name that already
 * exists. Update rejects a name only when one is given, it differs from the current name and
 * another specialty already has it. Reads and deletes return without validation, and the query
 * methods return the repository queryable, filtered or not, without running it.
 */
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Specialty;

public class SpecialtyManager(
    IRepository<SpecialtyEntity, Guid> doctorSpecialtyRepository,
    IStringLocalizer<adminpanelResource> localizer
    ) : DomainService,
    ISpecialtyManager
{
    private readonly IRepository<SpecialtyEntity, Guid> SpecialtyRepository = doctorSpecialtyRepository;
    private IStringLocalizer<adminpanelResource> Localizer = localizer;

    public async Task<Result<SpecialtyEntity>> GetAsync(Guid id)
    {
        // The ABP repository's GetAsync throws when the id is missing, so this returns Ok on
        // success and never returns a failed result. includeDetails also loads related data.
        var specialtyEntity = await SpecialtyRepository.GetAsync(id, includeDetails: true);

        return Result.Ok(specialtyEntity);
    }
    public async Task<Result<IQueryable<SpecialtyEntity>>> CreateFilteredQuery(string? name = null)
    {
        var queryable = await SpecialtyRepository.GetQueryableAsync();

        // Both sides are trimmed and lowercased, so the name " card" matches "Cardiology". When
        // name is null, every specialty is returned.
        var filteredQuery = queryable
        .WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name!.Trim().ToLower()));

        return Result.Ok(filteredQuery);
    }

    public async Task<IQueryable<SpecialtyEntity>> GetQueryableAsync()
    {
        return await SpecialtyRepository.GetQueryableAsync();
    }

    public async Task<Result<SpecialtyEntity>> CreateAsync(SpecialtyEntity entity)
    {
        if (await IsSpecialtyNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", " Specialty", $"name '{entity!.Name}'"]);
        }

        await SpecialtyRepository.InsertAsync(entity);

        return Result.Ok(entity!);
    }

    public async Task<Result<SpecialtyEntity>> UpdateAsync(SpecialtyEntity entity, string? name = null)
    {
        if (await NotValidSpecialtyNameForUpdate(entity.Name, name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", " Specialty", $"name '{name}'"]);

        // A null name keeps the current name, so the call then only saves the entity as it is.
        entity.Name = name ?? entity.Name;

        return Result.Ok(await SpecialtyRepository.UpdateAsync(entity));
    }
    public async Task DeleteAsync(Guid id)
    {
        await SpecialtyRepository.DeleteAsync(id);
    }


    #region Helpers

    private async Task<bool> IsSpecialtyNameExists(string name)
    {
        // Compares the name as given, without the trimming and lowercasing that
        // CreateFilteredQuery applies.
        return await SpecialtyRepository.AnyAsync(x => x.Name == name);
    }
    private async Task<bool> NotValidSpecialtyNameForUpdate(string entityName, string? name)
    {
        // Renaming to the entity's own current name passes without a lookup. For example, a
        // specialty named "Neuro" updated with "Neuro" stays valid even though that name exists.
        return name != null && entityName != name && await IsSpecialtyNameExists(name);
    }
    #endregion
}
