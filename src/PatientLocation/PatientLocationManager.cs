/*
 * Wraps a patient-location repository and a localizer to look up records, build name-filtered
 * queries, and insert, rename or delete locations. Create and rename first ask the repository
 * whether the name is already stored. If it is, they return a failed Result carrying localized
 * error 410, filled with the entity label and the quoted name, instead of throwing. Successful
 * outcomes are wrapped in Result.Ok around the repository's return value.
 */
using FluentResults;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.PatientLocation;

/// <summary>
/// Domain service for patient locations: lookup, name filtering, and create or rename that fail
/// with a localized error when the name is already taken.
/// </summary>
public class PatientLocationManager(
    IRepository<PatientLocationEntity, Guid> patientLocationRepository,
    IStringLocalizer<adminpanelResource> localizer
    ) : DomainService, IPatientLocationManager
{
    private readonly IRepository<PatientLocationEntity, Guid> PatientLocationRepository = patientLocationRepository;
    private IStringLocalizer<adminpanelResource> Localizer = localizer;

    /// <summary>
    /// Always Result.Ok. ABP's GetAsync throws EntityNotFoundException for an unknown id, and that
    /// exception propagates instead of becoming a failed Result.
    /// </summary>
    public async Task<Result<PatientLocationEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await PatientLocationRepository.GetAsync(id, includeDetails: true));
    }

    public async Task<IQueryable<PatientLocationEntity>> GetQueryableAsync()
    {
        return await PatientLocationRepository.GetQueryableAsync();
    }

    /// <summary>
    /// Returns a deferred query. A null name applies no filter. Otherwise both sides are trimmed
    /// and lowercased before Contains, so " Ward " matches "East Ward 2".
    /// </summary>
    public async Task<Result<IQueryable<PatientLocationEntity>>> CreateFilteredQuery(string name = null)
    {
        var filteredQuery = (await PatientLocationRepository.GetQueryableAsync())
            .WhereIf(name != null, r => r.Name.Trim().ToLower().Contains(name.Trim().ToLower()));
        return Result.Ok(filteredQuery);
    }

    public async Task<Result<PatientLocationEntity>> CreateAsync(PatientLocationEntity entity)
    {
        // The existence check uses plain ==, unlike the case-insensitive filter. Whether "Ward"
        // clashes with "ward" therefore depends on how the store compares strings.
        if (await IsPatientLocationNameExists(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "PatientLocation", $"name '{entity.Name}'"]);

        await PatientLocationRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<PatientLocationEntity>> UpdateAsync(PatientLocationEntity entity, string name = null)
    {
        // The lookup runs only for a new, different name. A null name, or the entity's current
        // name, skips it, so renaming to the same name succeeds.
        if (name != null && entity.Name != name && await IsPatientLocationNameExists(name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "PatientLocation", $"name '{name}'"]);

        // A null name keeps the current one, and the entity is still sent to UpdateAsync.
        entity.Name = name ?? entity.Name;
        return Result.Ok(await PatientLocationRepository.UpdateAsync(entity));
    }

    public async Task DeleteAsync(Guid id)
    {
        await PatientLocationRepository.DeleteAsync(id);
    }

    private async Task<bool> IsPatientLocationNameExists(string name)
    {
        // True when any stored location has exactly this name. Both create and rename rely on it.
        return await PatientLocationRepository.AnyAsync(x => x.Name == name);
    }
}
