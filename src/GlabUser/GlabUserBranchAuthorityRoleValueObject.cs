/*
 * Records one branch in which a user holds authority, with the role names granted there and
 * whether that branch is the default. Instances come only from Create, since the constructor is
 * private, and compare by value through GetAtomicValues.
 */
using Volo.Abp.Domain.Values;
using System.Collections.Generic;

namespace gardenor.lims.adminpanel.GlabUser;

public class GlabUserBranchAuthorityRoleValueObject : ValueObject
{
    public Guid GlabUserId { get; internal set; }
    public Guid UserId { get; internal set; }
    public Guid AuthorityBranchId { get; internal set; }
    public string AuthorityBranchName { get; internal set; }
    public string[] Roles { get; internal set; }
    public bool IsDefault { get; internal set; }
    private GlabUserBranchAuthorityRoleValueObject() { }
    public static GlabUserBranchAuthorityRoleValueObject Create(
        Guid glabUserId,
        Guid userId,
        Guid authorityBranchId,
        string authorityBranchName,
        string[] roles,
        bool isDefault
    )
    {
        // The roles array is stored as given, with no check for null or duplicate names.
        return new GlabUserBranchAuthorityRoleValueObject()
        {
            AuthorityBranchId = authorityBranchId,
            AuthorityBranchName = authorityBranchName,
            GlabUserId = glabUserId,
            UserId = userId,
            Roles = roles,
            IsDefault = isDefault
        };
    }

    /// <summary>
    /// Roles are compared in order, so the same names in another order make two values unequal; a
    /// null array yields no roles and so equals an empty one.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return GlabUserId;
        yield return UserId;
        yield return AuthorityBranchId;
        yield return AuthorityBranchName;
        // Each role is yielded, so equality depends on the role strings, not on the array reference.
        foreach (var role in Roles ?? [])
            yield return role;
        yield return IsDefault;
    }
}
