using Volo.Abp.Users;

namespace gardenor.lims;

public static class ICurrentUserExtension
{
    /// <summary>
    /// Copies the signed-in user's id, user name and tenant for an event.
    /// </summary>
    public static CustomCurrentUser ToCustomCurrentUser(this ICurrentUser currentUser)
    {
        return new CustomCurrentUser
        {
            Id = currentUser.Id,
            UserName = currentUser.UserName,
            TenantId = currentUser.TenantId
        };
    }
}
