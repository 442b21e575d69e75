/*
 * Domain service for organization records that wraps repository work in FluentResults results, so
 * most failures come back as failed results with localized messages instead of exceptions; delete
 * is the exception and throws a BusinessException when the id is absent. Create and update both
 * check name uniqueness and portal credentials before saving, and update merges only non-null
 * argument values onto the loaded entity. Filtered queries are built on the repository queryable
 * and handed back for the caller to run.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.Organization;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.shared.CustomLocalization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.Organization;
public class OrganizationManager : DomainService, IOrganizationManager, ITransientDependency
{
    private readonly IOrganizationRepository OrganizationRepository;
    private IStringLocalizer<adminpanelResource> Localizer;
    public OrganizationManager(IOrganizationRepository repository, IStringLocalizer<adminpanelResource> localizer)
    {
        OrganizationRepository = repository;
        Localizer = localizer;
    }
    /// <summary>
    /// Any exception raised by the repository lookup is caught and returned as a failed result that
    /// carries the exception message.
    /// </summary>
    public async Task<Result<OrganizationEntity>> GetAsync(Guid id)
    {
        try
        {
            var organization = await OrganizationRepository.GetAsync(id);
            return Result.Ok(organization);
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }
    /// <summary>
    /// Each non-blank filter adds another Where, so filters combine with AND. Name matching
    /// lowercases both sides for a case-insensitive substring match, while type and phone must
    /// match exactly. If every filter is blank, the whole set is returned.
    /// </summary>
    public async Task<Result<IQueryable<OrganizationEntity>>> CreateFilteredQuery(OrganizationCreateFilteredQueryArgs args)
    {
        var filteredQuery = await GetQueryableAsync();
        if (!args.Name.IsNullOrWhiteSpace())
            filteredQuery = filteredQuery.Where(x => x.Name.ToLower().Contains(args.Name.ToLower()));

        if (!args.Type.IsNullOrWhiteSpace())
            filteredQuery = filteredQuery.Where(x => x.Type == args.Type);

        if (!args.PhoneNumber.IsNullOrWhiteSpace())
            filteredQuery = filteredQuery.Where(x => x.PhoneNumber == args.PhoneNumber);

        return Result.Ok(filteredQuery);
    }

    public async Task<IQueryable<OrganizationEntity>> GetQueryableAsync()
    {
        return await OrganizationRepository.GetQueryableAsync();
    }

    public async Task<Result<OrganizationEntity>> CreateAsync(OrganizationEntity entity)
    {
        // The uniqueness check compares names by exact equality, and a duplicate fails before
        // anything is inserted.
        if (await IsOrganizationNameExists(entity.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Organization", $"name '{entity.Name}'"]);

        // Credentials are only required when portal access is on. For example, AccessPortal true
        // with an empty password fails with 416, but AccessPortal false accepts empty credentials.
        if (await IsPortalDataNotValid(entity.AccessPortal, entity.LoginUserName, entity.Password))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:416"]);

        await OrganizationRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }
    public async Task<Result<OrganizationEntity>> UpdateAsync(OrganizationEntity entity, UpdateOrganizationArgs args)
    {
        // Validation runs on the merged values, so a partial update is checked against the state
        // the entity will end up in.
        if (await NotValidOrganizationNameForUpdate(entity.Name,args.Name))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Organization", $"name '{args.Name}'"]);

        if (await IsPortalDataNotValid(args.AccessPortal ?? entity.AccessPortal, args.LoginUserName ?? entity.LoginUserName, args.Password ?? entity.Password))
            return Result.Fail(Localizer["ErrorCode:Adminpanel:416"]);

        // A null argument means "keep the current value", so this method cannot clear a field to
        // null.
        entity.Name = args.Name ?? entity.Name;
        entity.Email = args.Email ?? entity.Email;
        entity.PhoneNumber = args.PhoneNumber ?? entity.PhoneNumber;
        entity.Type = args.Type ?? entity.Type;
        entity.AccessPortal = args.AccessPortal ?? entity.AccessPortal;
        entity.UserId = args.UserId ?? entity.UserId;
        entity.LoginUserName = args.LoginUserName ?? entity.LoginUserName;
        entity.Password = args.Password ?? entity.Password;
        entity.AddressLine = args.AddressLine ?? entity.AddressLine;
        // The address is rebuilt as a new value object, with each part falling back to the current
        // address. This reads entity.Address, so it must already be set.
        entity.Address = OrganizationAddressValueObject.Create(args.RegionId ?? entity.Address.RegionId, args.RegionName ?? entity.Address.RegionName, args.CityName ?? entity.Address.CityName, args.StateName ?? entity.Address.StateName, args.CountryName ?? entity.Address.CountryName);

        var updatedEntity = await OrganizationRepository.UpdateAsync(entity);
        return Result.Ok(updatedEntity);
    }

    public async Task DeleteAsync(Guid id)
    {
        // Existence is checked first so that a missing id produces a localized 414
        // BusinessException, logged at warning level.
        if (!await OrganizationRepository.AnyAsync(x => x.Id == id))
        {
            throw new BusinessException(
                message: Localizer["ErrorCode:Adminpanel:414", "Organization", id],
                code: "ErrorCode:Adminpanel:414",
                logLevel: Microsoft.Extensions.Logging.LogLevel.Warning);
        }
        await OrganizationRepository.DeleteAsync(id);
    }
    public async Task<Result> UpdateOrganizationAddressAsync(UpdateOrganizationAddressArgs args)
    {
        // The result is always Ok, and any repository exception propagates to the caller.
        await OrganizationRepository.UpdateOrganizationAddressAsync(args);
        return Result.Ok();
    }
    private async Task<bool> IsOrganizationNameExists(string name)
    {
        return await OrganizationRepository.AnyAsync(x => x.Name == name);
    }
    /// <summary>
    /// This is true only when a new name is supplied, differs from the current one and already
    /// exists, so keeping the entity's own name passes.
    /// </summary>
    private async Task<bool> NotValidOrganizationNameForUpdate(string entityName, string name)
    {
        return name is not null && entityName != name && await IsOrganizationNameExists(name);
    }

    private async Task<bool> IsPortalDataNotValid(bool accessPortal, string loginUserName, string password)
    {
        return accessPortal && (string.IsNullOrEmpty(loginUserName) || string.IsNullOrEmpty(password));
    }
}
