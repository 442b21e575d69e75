/*
 * Domain service over the additional-info type repository that reads types by id, builds queries
 * filtered by an owning-record code, and creates, updates and deletes types while keeping names
 * unique. Create and update both ask the repository whether the name is taken before writing. On a
 * clash they return a failed Result carrying localized error 410 and do not throw. Other
 * repository failures are not caught, so they propagate and never become failed Results.
 */
using FluentResults;
using System.Linq.Expressions;
using gardenor.lims.adminpanel.Args.AdditionalInfoType;
using gardenor.lims.adminpanel.Enums;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using gardenor.lims.adminpanel.Localization;
using Microsoft.Extensions.Localization;

namespace gardenor.lims.adminpanel.AdditionalInfoType;

public class AdditionalInfoTypeManager : DomainService, IAdditionalInfoTypeManager
{
    private readonly IRepository<AdditionalInfoTypeEntity, Guid> AdditionalInfoTypeRepository;
    private readonly IStringLocalizer<adminpanelResource> Localizer;

    public AdditionalInfoTypeManager(
        IRepository<AdditionalInfoTypeEntity, Guid> additionalInfoTypeRepository,
        IStringLocalizer<adminpanelResource> localizer)
    {
        AdditionalInfoTypeRepository = additionalInfoTypeRepository;
        Localizer = localizer;
    }

    public async Task<Result<AdditionalInfoTypeEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await AdditionalInfoTypeRepository.GetAsync(id));
    }

    /// <summary>
    /// Only args.EntityType is used; the query is always wrapped in a successful Result.
    /// </summary>
    public async Task<Result<IQueryable<AdditionalInfoTypeEntity>>> CreateFilteredQuery(AdditionalInfoTypeCreateFilteredQueryArgs args)
    {
      
        return Result.Ok(await GetQueryableAsync(args.EntityType));
    }
    public async Task<IQueryable<AdditionalInfoTypeEntity>> GetQueryableAsync(string entityType)
    {
        // Maps a one-letter code to a predicate that keeps types whose obligatoriness for that
        // record kind is anything but None; for example "P" keeps types whose
        // PatientObligatoriness is not None. Any other code gets the fallback predicate, which
        // compares the byte value of UserObligatoriness with 3.
        Expression<Func<AdditionalInfoTypeEntity, bool>> condition = entityType switch
        {
            "U" => (x) => x.UserObligatoriness != ObligatorinessEnum.None,
            "P" => (x) => x.PatientObligatoriness != ObligatorinessEnum.None,
            "D" => (x) => x.DoctorObligatoriness != ObligatorinessEnum.None,
            "H" => (x) => x.PhlebotomistObligatoriness != ObligatorinessEnum.None,
            "B" => (x) => x.BranchObligatoriness != ObligatorinessEnum.None,
            "R" => (x) => x.RegistrationObligatoriness != ObligatorinessEnum.None,
            "I" => (x) => x.InsuranceProviderObligatoriness != ObligatorinessEnum.None,
            _ => (x) => (byte)x.UserObligatoriness == 3,
        };
        // The predicate is applied only when entityType is not null, empty or whitespace, so a
        // blank code returns every type the repository exposes, while an unknown non-blank code
        // such as "X" still applies the fallback.
        var queryable = await AdditionalInfoTypeRepository.GetQueryableAsync();
        return queryable
            .WhereIf(!string.IsNullOrWhiteSpace(entityType), condition);
    }

    /// <summary>
    /// Fails with error 410 when any stored type already has exactly this Name; otherwise inserts
    /// and returns the same entity instance.
    /// </summary>
    public async Task<Result<AdditionalInfoTypeEntity>> CreateAsync(AdditionalInfoTypeEntity entity)
    {
        if (await IsAdditionalInfoTypeNameExists(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "AdditionalInfoType", $"name '{entity.Name}'"]);

        await AdditionalInfoTypeRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    public async Task<Result<AdditionalInfoTypeEntity>> UpdateAsync(AdditionalInfoTypeEntity entity, UpdateAdditionalInfoTypeArgs args)
    {
        // A null args.Name, or one equal to the current name, skips the uniqueness query because
        // the helper short-circuits.
        if (await NotValidAdditionalInfoTypeNameForUpdate(entity.Name, args.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "AdditionalInfoType", $"name '{args.Name}'"]);
        // Each assignment falls back with ??, so a null arg leaves that field as it is and a
        // non-null arg overwrites it.
        entity.Name = args.Name ?? entity.Name;
        entity.ValidationRegex = args.ValidationRegex ?? entity.ValidationRegex;
        entity.UserObligatoriness = args.UserObligatoriness ?? entity.UserObligatoriness;
        entity.PatientObligatoriness = args.PatientObligatoriness ?? entity.PatientObligatoriness;
        entity.DoctorObligatoriness = args.DoctorObligatoriness ?? entity.DoctorObligatoriness;
        entity.PhlebotomistObligatoriness = args.PhlebotomistObligatoriness ?? entity.PhlebotomistObligatoriness;
        entity.BranchObligatoriness = args.BranchObligatoriness ?? entity.BranchObligatoriness;
        entity.RegistrationObligatoriness = args.RegistrationObligatoriness ?? entity.RegistrationObligatoriness;
        entity.InsuranceProviderObligatoriness = args.InsuranceProviderObligatoriness ?? entity.InsuranceProviderObligatoriness;

        return Result.Ok(await AdditionalInfoTypeRepository.UpdateAsync(entity));
    }

    public async Task DeleteAsync(Guid id)
    {
        await AdditionalInfoTypeRepository.DeleteAsync(id);
    }

    private async Task<bool> IsAdditionalInfoTypeNameExists(string name) =>
          await AdditionalInfoTypeRepository.AnyAsync(x => x.Name == name);

    /// <summary>
    /// True only when a new name is given, differs from the current one and is already used by a
    /// stored type; for example, "A" renamed to "A" returns false without querying.
    /// </summary>
    private async Task<bool> NotValidAdditionalInfoTypeNameForUpdate(string entityName, string name) =>
        name is not null && entityName != name && await IsAdditionalInfoTypeNameExists(name);
}
