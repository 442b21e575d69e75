/*
 * Aggregate root for a lab user account in a tenant, holding profile fields plus two owned lists:
 * branch authority roles and additional-info entries. Create fills the profile from
 * CreateGlabUserArgs, and the lists are then filled through the add and replace methods, which are
 * the only ways to change them since both are exposed read-only. The internal members, such as the
 * last-login update and the single branch-role add and clear, can be called only from within this
 * assembly.
 */
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

using gardenor.lims.adminpanel.Args.GlabUserArgs;

namespace gardenor.lims.adminpanel.GlabUser;

public class GlabUserEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    
    public Guid UserId { get; internal set; }
    
    public string UserName { get; internal set; }
    
    public string GivenName { get; internal set; }
    
    public string MiddleName { get; internal set; }
    
    public string LastName { get; internal set; }
    
    public string Email { get; internal set; }
    
    public string PhoneNumber { get; internal set; }
    
    public string Code { get; internal set; }
    
    public string Password { get; internal set; }
    
    public bool IsActive { get; internal set; }
    
    public Guid? SignatureImage { get; internal set; }
    
    public Guid? UserPhoto { get; internal set; }
    
    public string EmployeeID { get; internal set; }
    
    public string IdentityNumber { get; internal set; }
    
    public DateTime? EmploymentDate { get; internal set; }
    
    public bool LockoutEnabled { get; internal set; }
    
    public DateTime? LastLoginDate { get; internal set; }
    
    public List<string> Attachments { get; internal set; } = new();

    /// <summary>
    /// Backing list for UserBranchRoles; readonly, so the reference never changes and callers
    /// outside the class see it only as a read-only collection.
    /// </summary>
    private readonly List<GlabUserBranchAuthorityRoleValueObject> userBranchRoles = new();
    
    public IReadOnlyCollection<GlabUserBranchAuthorityRoleValueObject> UserBranchRoles => userBranchRoles;
    
    private readonly List<GlabUserAdditionalInfoValueObject> additionalInfo = new();
    
    public IReadOnlyCollection<GlabUserAdditionalInfoValueObject> AdditionalInfo => additionalInfo;
    private GlabUserEntity() { }

    private GlabUserEntity(Guid id) : base(id) { }

    /// <summary>
    /// Copies each profile field from args; TenantId, LastLoginDate and both lists are not set
    /// here, so the lists start empty.
    /// </summary>
    public static GlabUserEntity Create(CreateGlabUserArgs args)
    {
        return new GlabUserEntity(args.Id)
        {
            UserId = args.UserId,
            UserName = args.UserName,
            MiddleName = args.MiddleName,
            GivenName = args.GivenName,
            Attachments = args.Attachments,
            EmployeeID = args.EmployeeID,
            IdentityNumber = args.IdentityNumber,
            IsActive = args.IsActive,
            SignatureImage = args.SignatureImage,
            UserPhoto = args.UserPhoto,
            Email = args.Email,
            EmploymentDate = args.EmploymentDate,
            PhoneNumber = args.PhoneNumber,
            LastName = args.LastName,
            LockoutEnabled = args.LockoutEnabled,
            Password = args.Password,
            Code = args.Code,
        };
    }

    /// <summary>
    /// Appends without checking for an existing entry of the same type, so duplicates can build up.
    /// </summary>
    public void AddGlabUserAdditionalInfo(GlabUserAdditionalInfoValueObject glabUserAdditionalInfoValueObject)
    {
        additionalInfo.Add(glabUserAdditionalInfoValueObject);
    }

    public void RemoveGlabUserAdditionalInfo()
    {
        additionalInfo.Clear();
    }
    
    /// <summary>
    /// Replaces rather than appends: the list is cleared first, so passing an empty collection
    /// removes every entry, and a null collection makes AddRange throw after the clear has already
    /// emptied it.
    /// </summary>
    public void AddGlabUserAdditionalInfoList(IReadOnlyCollection<GlabUserAdditionalInfoValueObject> glabUserAdditionalInfoList)
    {
        additionalInfo.Clear();
        additionalInfo.AddRange(glabUserAdditionalInfoList);
    }

    internal void UpdateLastLoginDate(DateTime lastLoginDate)
    {
        LastLoginDate = lastLoginDate;
    }

    internal void AddGlabUserBranchRoleValueObject(GlabUserBranchAuthorityRoleValueObject input)
    {
        userBranchRoles.Add(input);
    }

    internal void RemoveAllGlabUserBranchRoleValueObject()
    {
        userBranchRoles.Clear();
    }

    /// <summary>
    /// Same replace-all behaviour as AddGlabUserAdditionalInfoList: the previous branch roles are
    /// dropped before the new ones are added.
    /// </summary>
    public void AddUserBranchAuthorityRoleList(IReadOnlyCollection<GlabUserBranchAuthorityRoleValueObject> input)
    {
        userBranchRoles.Clear();
        userBranchRoles.AddRange(input);
    }

    public void Deactivate()
    {
        IsActive = false;
    }

    public void Activate()
    {
        IsActive = true;
    }
}
