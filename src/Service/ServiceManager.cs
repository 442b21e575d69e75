/*
 * Provides the domain operations for service configurations over the service repository: single
 * lookups, a composable filtered query, a profile-eligibility check, and create, update and
 * delete. Create and update first check that the code, HIS code and name are not already used, and
 * return a failed Result with a localized 410 message before anything is written. Update merges
 * only the non-null argument fields into the entity, rewrites its questions and child services,
 * saves it, and hands its id and name to the repository's child-service update. Only then does it
 * publish an updated local event. Deletes read each service's name first so the deleted events can
 * carry it.
 */
using FluentResults;
using gardenor.lims.adminpanel.Args.Service;
using gardenor.lims.EntityExtensions;
using gardenor.lims.adminpanel.Localization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using gardenor.lims.adminpanel.LocalEventArgs.Service;

namespace gardenor.lims.adminpanel.Service;
public class ServiceManager : DomainService, IServiceManager
{
  private readonly IServiceServiceRepository ServiceRepository;
  private readonly ILocalEventBus LocalEventBus;
  private readonly ICurrentUser CurrentUser;
  private IStringLocalizer<adminpanelResource> Localizer;

  public ServiceManager(
    IServiceServiceRepository serviceRepository,
    ILocalEventBus localEventBus,
    ICurrentUser currentUser,
    IStringLocalizer<adminpanelResource> localizer)
  {
    this.ServiceRepository = serviceRepository;
    this.LocalEventBus = localEventBus;
    this.CurrentUser = currentUser;
    this.Localizer = localizer;
  }

  /// <summary>
  /// Gets a Service Configuration based on Service Configuration Id
  /// </summary>
  /// <param name="id">Service Configuration Id</param>
  public async Task<Result<ServiceEntity>> GetAsync(Guid id)
  {
    // The second argument asks the repository to load details too; the ABP repository's GetAsync
    // throws EntityNotFoundException for a missing id, so this never returns a failed Result.
    return Result.Ok(await this.ServiceRepository.GetAsync(id, true));
  }

  /// <summary>
  /// Gets a Service Configuration based on Service Configuration Code
  /// </summary>
  /// <param name="code">Service Configuration Code</param>
  public async Task<Result<ServiceEntity>> GetByCodeAsync(string code)
  {
    // Matching ignores case and surrounding spaces, so " ab1 " finds a stored "AB1"; when nothing
    // matches, the Result is still Ok but holds null.
    return Result.Ok(await this.ServiceRepository.FirstOrDefaultAsync(x => x.Code.ToLower().Trim() == code.ToLower().Trim()));
  }

  /// <summary>
  /// Creates a list of Service Configuration that matches a certain arguments
  /// </summary>
  /// <param name="args">Service Configuration Create For Filtered Query Arguments</param>
  public async Task<Result<IQueryable<ServiceEntity>>> CreateFilteredQuery(ServiceCreateFilteredQueryArgs args)
  {
    // Each WhereIf adds its condition only when that argument is given, and every added condition
    // must hold. The query is only built here and runs when the caller enumerates it. Text filters
    // match substrings, and the category, GL account, lab section, question and child-service
    // filters pass when any linked item matches.
    var query = (await this.ServiceRepository.GetQueryableAsync())
      .WhereIf(!args.ServiceType.IsNullOrEmpty(), x => x.ServiceType == args.ServiceType)
      .WhereIf(!args.Taxable.IsNullOrEmpty(), x => x.Taxable == args.Taxable)
      .WhereIf(!args.Discountable.IsNullOrEmpty(), x => x.Discountable == args.Discountable)
      .WhereIf(!args.PreAuthorization.IsNullOrEmpty(), x => x.PreAuthorization == args.PreAuthorization)
      .WhereIf(!args.Refundable.IsNullOrEmpty(), x => x.Refundable == args.Refundable)
      .WhereIf(!args.IsPrintable.IsNullOrEmpty(), x => x.IsPrintable == args.IsPrintable)
      .WhereIf(!args.IsProfile.IsNullOrEmpty(), x => x.IsProfile == args.IsProfile)
      .WhereIf(!args.CodeFilter.IsNullOrWhiteSpace(), x => x.Code.Contains(args.CodeFilter))
      .WhereIf(!args.HISCodeFilter.IsNullOrWhiteSpace(), x => x.HISCode.Contains(args.HISCodeFilter))
      .WhereIf(!args.NameFilter.IsNullOrWhiteSpace(), x => x.Name.Contains(args.NameFilter))
      .WhereIf(!args.CategoryId.IsNullOrEmpty(), x => x.Categories.Select(x => x.CategoryId).Contains(args.CategoryId!.Value))
      .WhereIf(!args.GlAccountId.IsNullOrEmpty(), x => x.GLAccounts.Select(x => x.GLAccountId).Contains(args.GlAccountId!.Value))
      .WhereIf(!args.LabSectionId.IsNullOrEmpty(), x => x.LabSections.Select(x => x.LabSectionId).Contains(args.LabSectionId!.Value))
      .WhereIf(!args.LabSectionFilterName.IsNullOrWhiteSpace(), x => x.LabSections.Any(y => y.LabSectionName.Contains(args.LabSectionFilterName!)))
      .WhereIf(!args.QuestionFilterName.IsNullOrWhiteSpace(), x => x.Questions.Any(y => y.QuestionName.Contains(args.QuestionFilterName!)))
      .WhereIf(!args.ChildServiceFilterName.IsNullOrWhiteSpace(), x => x.ChildService.Any(y => y.ServiceName.Contains(args.ChildServiceFilterName!)))
      .WhereIf(!args.IsActive.IsNullOrEmpty(), x => x.IsActive == args.IsActive);

    return Result.Ok(query);
  }

  /// <summary>
  /// Gets IQueryable of all Services.
  /// </summary>
  public async Task<IQueryable<ServiceEntity>> GetQueryableAsync()
  {
    // Unlike CreateFilteredQuery, this applies no conditions and is not wrapped in a Result.
    return await this.ServiceRepository.GetQueryableAsync();
  }

  /// <summary>
  /// Checks if service can be a profile or not
  /// </summary>
  /// <param name="serviceId">Service Id</param>
  public async Task<Result<bool>> CheckIfServiceCanBeProfileAsync(Guid serviceId)
  {
    // A service that appears as a child of any other service cannot become a profile: if A lists B
    // among its children, the check for B returns false.
    var serviceHasParent = await this.ServiceRepository.AnyAsync(x => x.ChildService != null && x.ChildService.Any(y => y.ServiceId == serviceId));

    return Result.Ok(!serviceHasParent);
  }

  /// <summary>
  /// Creates a Service
  /// </summary>
  /// <param name="entity">Service Configuration Entity</param>
  public async Task<Result<ServiceEntity>> CreateAsync(ServiceEntity entity)
  {
    // Checks run in the order code, HIS code, name, and the first clash returns a failure naming
    // that field; these lookups use exact equality, unlike the trimmed, case-insensitive match in
    // GetByCodeAsync.
    if (await IsCodeExists(entity.Code)) return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Service", $"code '{entity.Code}'"]);

    if (await IsHISCodeExists(entity.HISCode)) return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Service", $"HIS code '{entity.HISCode}'"]);

    if (await IsNameExists(entity.Name)) return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Service", $"name '{entity.Name}'"]);

    // autoSave saves the insert at once; creating publishes no local event, unlike update and
    // delete.
    await this.ServiceRepository.InsertAsync(entity, autoSave: true);

    return Result.Ok(entity);
  }

  /// <summary>
  /// Updates a Service
  /// </summary>
  /// <param name="entity">Service Configuration Entity</param>
  /// <param name="args">Update Service Configuration Arguments</param>
  public async Task<Result<ServiceEntity>> UpdateAsync(ServiceEntity entity, UpdateServiceArgs args)
  {
    // A null argument field, or one equal to the current value, skips the uniqueness lookup, so
    // keeping a service's own code does not fail against itself.
    if (await NotValidCodeForUpdate(entity.Code, args.Code!)) return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Service", $"code '{args.Code}'"]);

    if (await NotValidHISCodeForUpdate(entity.HISCode, args.HISCode!)) return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Service", $"HIS code '{args.HISCode}'"]);

    if (await NotValidNameForUpdate(entity.Name, args.Name!)) return Result.Fail(Localizer["ErrorCode:Adminpanel:410", "Service", $"name '{args.Name}'"]);

    // Each field below is replaced only when the argument carries a value; a null leaves the
    // stored value unchanged.
    entity.Code = args.Code ?? entity.Code;

    entity.HISCode = args.HISCode ?? entity.HISCode;

    entity.Name = args.Name ?? entity.Name;

    entity.ServiceType = args.ServiceType ?? entity.ServiceType;

    entity.Taxable = args.Taxable ?? entity.Taxable;

    entity.Discountable = args.Discountable ?? entity.Discountable;

    entity.PreAuthorization = args.PreAuthorization ?? entity.PreAuthorization;

    entity.Refundable = args.Refundable ?? entity.Refundable;

    entity.IsPrintable = args.IsPrintable ?? entity.IsPrintable;

    entity.IsProfile = args.IsProfile ?? entity.IsProfile;

    entity.IsActive = args.IsActive ?? entity.IsActive;

    // Null or empty questions clear the list; otherwise each given question is wrapped in a value
    // object tagged with this service's id and passed to AddQuestions.
    if (args.Questions.IsNullOrEmpty())
    {
      entity.RemoveQuestions();
    }
    else
    {
      entity.AddQuestions(args.Questions!.Select(x => ServiceQuestionsValueObject.Create(entity.Id, x.QuestionId, x.QuestionName)).ToList());
    }

    // Child services are kept only when the service, after the merge above, is a profile and at
    // least one child is given; otherwise any existing children are removed.
    if (entity.IsProfile && args is { ChildServices.Count: > 0 })
    {
      entity.AddChildServices(args.ChildServices!.Select(x => ServiceChildServiceValueObject.Create(entity.Id, x.ServiceId, x.ServiceName)).ToList());
    }
    else
    {
      entity.RemoveChildServices();
    }

    // The entity is saved before UpdateChildServicesAsync receives its id and possibly changed
    // name, and the event is published last so it reflects the saved state.
    var updatedEntity = await this.ServiceRepository.UpdateAsync(entity);

    await this.ServiceRepository.UpdateChildServicesAsync(entity.Id, entity.Name);

    await PublishServiceUpdatedLocalEventAsync(updatedEntity!);

    return Result.Ok(updatedEntity);
  }

  /// <summary>
  /// Deletes a Service
  /// </summary>
  /// <param name="id">Service Configuration Id</param>
  public async Task DeleteAsync(Guid id)
  {
    // A missing id throws a BusinessException carrying the 414 error code instead of returning a
    // failed Result, since this method returns no Result.
    if (!await this.ServiceRepository.AnyAsync(a => a.Id == id)) throw new BusinessException(message: Localizer["ErrorCode:Adminpanel:414", "Service", id], code: "ErrorCode:Adminpanel:414");

    // The name is read before deleting so the deleted event can still carry it.
    var service = await this.ServiceRepository.GetAsync(id, true);

    await this.ServiceRepository.DeleteAsync(id);

    await PublishServiceDeletedLocalEventAsync(id, service.Name);
  }

  /// <summary>
  /// Deletes a List of Services
  /// </summary>
  /// <param name="ids">List of Service Configurations Ids</param>
  /// <param name="cancellationToken">Cancellation Token</param>
  public async Task<Result> DeleteManyAsync(List<Guid> ids, CancellationToken cancellationToken = default)
  {
    // A null or empty list fails at once with a fixed, non-localized message.
    if (ids == null || !ids.Any()) return Result.Fail("No service IDs provided");

    // Retrieve entities before deletion
    var query = (await this.ServiceRepository.GetQueryableAsync())
        .Where(x => ids.Contains(x.Id))
        .Select(x => new { x.Id, x.Name });

    // Only id and name are loaded, before deletion. Ids that match nothing are ignored unless none
    // match: for ids [A, B] where only A exists, the delete goes ahead, one event is published for
    // A and the result is Ok.
    var deletedServices = await query.ToListAsync(cancellationToken);

    // When none of the ids exist, the failure lists every requested id, joined by commas.
    if (deletedServices.Count == 0) return Result.Fail(Localizer["ErrorCode:Adminpanel:414", "Services", string.Join(", ", ids)]);

    // Perform deletion
    await this.ServiceRepository.DeleteManyAsync(ids);

    // Publish events for the actually deleted entities
    foreach (var entity in deletedServices) await PublishServiceDeletedLocalEventAsync(entity.Id, entity.Name);

    return Result.Ok();
  }


  #region Private Methods

  private async Task<bool> IsCodeExists(string code)
  {
    return await this.ServiceRepository.AnyAsync(x => x.Code == code);
  }

  /// <summary>
  /// True only when the new code is non-null, differs from the current one and is already used:
  /// current "X" with new "X" gives false without a lookup, while new "Y" held by another service
  /// gives true.
  /// </summary>
  private async Task<bool> NotValidCodeForUpdate(string entityCode, string code)
  {
    return code is not null && entityCode != code && await IsCodeExists(code);
  }

  private async Task<bool> IsHISCodeExists(string hisCode)
  {
    return await this.ServiceRepository.AnyAsync(x => x.HISCode == hisCode);
  }

  /// <summary>
  /// Same rule as NotValidCodeForUpdate, applied to the HIS code.
  /// </summary>
  private async Task<bool> NotValidHISCodeForUpdate(string entityHISCode, string hisCode)
  {
    return hisCode is not null && entityHISCode != hisCode && await IsHISCodeExists(hisCode);
  }

  private async Task<bool> IsNameExists(string name)
  {
    return await this.ServiceRepository.AnyAsync(x => x.Name == name);
  }

  /// <summary>
  /// Same rule again, applied to the name.
  /// </summary>
  private async Task<bool> NotValidNameForUpdate(string entityName, string name)
  {
    return name is not null && entityName != name && await IsNameExists(name);
  }

  private async Task PublishServiceUpdatedLocalEventAsync(ServiceEntity entity)
  {
    // The second argument of true publishes the event when the unit of work completes.
    // A host user, with no current tenant, publishes an empty tenant id.
    await LocalEventBus.PublishAsync(new ServiceUpdatedLocalEto()
    {
      TenantId = this.CurrentTenant.Id ?? Guid.Empty,
      ServiceId = entity.Id,
      ServiceCode = entity.Code,
      ServiceHISCode = entity.HISCode,
      ServiceName = entity.Name,
      ServiceType = entity.ServiceType,
      Taxable = entity.Taxable,
      Discountable = entity.Discountable,
      PreAuthorization = entity.PreAuthorization,
      Refundable = entity.Refundable,
      IsPrintable = entity.IsPrintable,
      IsProfile = entity.IsProfile,
      IsActive = entity.IsActive,
      CurrentUser = this.CurrentUser.ToCustomCurrentUser()
    }, true);

    // Logged after PublishAsync returns; when a unit of work is active, the event has only been
    // queued at this point, not yet handled.
    Logger.LogInformation("Service Updated Local Event In AdminPanel Module Published");
  }

  private async Task PublishServiceDeletedLocalEventAsync(Guid id, string name)
  {
    // Uses the same deferred publishing and empty-tenant fallback as the updated event, but
    // carries only the tenant, id, name and user.
    await LocalEventBus.PublishAsync(new ServiceDeletedLocalEto()
    {
      TenantId = this.CurrentTenant.Id ?? Guid.Empty,
      ServiceId = id,
      ServiceName = name,
      CurrentUser = this.CurrentUser.ToCustomCurrentUser()
    }, true);

    Logger.LogInformation("Service Deleted Local Event In AdminPanel Module Published");
  }
  #endregion
}
