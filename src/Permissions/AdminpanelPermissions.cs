namespace gardenor.lims.adminpanel.Permissions;

/// <summary>
/// The module's permission names.
/// </summary>
public static class AdminpanelPermissions
{
}
