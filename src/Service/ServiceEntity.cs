/*
 * Models a service as a multi-tenant, fully audited aggregate root that carries its code, name,
 * type and billing and printing flags, plus lists of questions, child services, categories, GL
 * accounts and lab sections. Create copies the argument fields and then fills the questions. It
 * keeps child services only for a profile that has children and clears them otherwise. The lists
 * are exposed as read-only views. Internal methods change them, and the bulk ones replace the
 * whole list instead of appending.
 */
using gardenor.lims.adminpanel.Args.Service;
using gardenor.lims.adminpanel.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Service;

public class ServiceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
{
    public Guid? TenantId { get; internal set; }
    public int EntityVersion { get; internal set; }

    //Properties
    public string Code { get; internal set; } = null!;
    public string? HISCode { get; internal set; } = null!;
    public string Name { get; internal set; } = null!;
    public ServiceTypeEnum ServiceType { get; internal set; }
    public bool Taxable { get; internal set; }
    public bool Discountable { get; internal set; }
    public bool PreAuthorization { get; internal set; }
    public bool Refundable { get; internal set; }
    public bool IsPrintable { get; internal set; }
    public bool IsActive { get; internal set; }
    public bool IsProfile { get; internal set; }

    //Questions and child services
    private readonly List<ServiceQuestionsValueObject> questions = [];
    /// <summary>
    /// Read-only view over the backing list, so outside this assembly questions change only through
    /// the internal methods below.
    /// </summary>
    public IReadOnlyCollection<ServiceQuestionsValueObject> Questions => questions;
    private readonly List<ServiceChildServiceValueObject> childServices = [];
    public IReadOnlyCollection<ServiceChildServiceValueObject> ChildService => childServices;

    //Categories, GL accounts and lab sections
    private readonly List<ServiceCategoryValueObject> categories = [];
    public IReadOnlyCollection<ServiceCategoryValueObject> Categories => categories;
    private readonly List<ServiceGLAccountValueObject> glAccounts = [];
    public IReadOnlyCollection<ServiceGLAccountValueObject> GLAccounts => glAccounts;
    private readonly List<ServiceLabSectionValueObject> labSections = [];
    public IReadOnlyCollection<ServiceLabSectionValueObject> LabSections => labSections;

    /// <summary>
    /// The id comes from the caller's args, so Create does not generate one.
    /// </summary>
    private ServiceEntity(Guid id) : base(id)
    {
    }

    #region Factory
    public static ServiceEntity Create(CreateServiceArgs args)
    {
        // CreationTime is set from local DateTime.Now here, not from UTC.
        var service = new ServiceEntity(args.Id)
        {
            HISCode = args.HISCode,
            Code = args.Code,
            Name = args.Name,
            ServiceType = args.ServiceType,
            Taxable = args.Taxable,
            Discountable = args.Discountable,
            PreAuthorization = args.PreAuthorization,
            Refundable = args.Refundable,
            IsPrintable = args.IsPrintable,
            CreationTime = DateTime.Now,
            IsProfile = args.IsProfile,
            IsActive = args.IsActive,
        };

        // A null or empty question list leaves questions empty. Each question value is created
        // with this service's Id.
        if (args.Questions != null && args.Questions.Count > 0)
        {
            service.AddQuestions([.. args.Questions.Select(x =>
            ServiceQuestionsValueObject.Create(service.Id, x.QuestionId, x.QuestionName))]);
        }

        // Child services are kept only when IsProfile is true and there is at least one child. For
        // example, a non-profile service passed two children ends up with none. The else branch
        // also runs for a profile with a null or empty list.
        if (args?.IsProfile == true && args.ChildServices?.Count > 0)
            service.AddChildServices([.. args.ChildServices.Select(x => ServiceChildServiceValueObject.Create(
                    service.Id
                    , x.ServiceId
                    , x.ServiceName
                )
           )]);
        else
            service.RemoveChildServices();

        return service;
    }
    #endregion

    #region Operations

    /// <summary>
    /// Appends without any duplicate check, unlike AddQuestions, which discards the existing
    /// entries first.
    /// </summary>
    internal void AddQuestion(ServiceQuestionsValueObject question)
    {
        questions.Add(question);
    }
    /// <summary>
    /// Replaces the list rather than adding to it. Questions held before the call are dropped.
    /// </summary>
    internal void AddQuestions(List<ServiceQuestionsValueObject> questionsList)
    {
        questions.Clear();
        questions.AddRange(questionsList);
    }
    internal void RemoveQuestions()
    {
        questions.Clear();
    }
    /// <summary>
    /// Replaces the whole child list, so passing an empty list has the same effect as
    /// RemoveChildServices.
    /// </summary>
    internal void AddChildServices(List<ServiceChildServiceValueObject> services)
    {
        childServices.Clear();
        childServices.AddRange(services);
    }
    internal void RemoveChildServices()
    {
        childServices.Clear();
    }
    #endregion
}
