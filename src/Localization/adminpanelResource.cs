namespace gardenor.lims.adminpanel.Localization;

/// <summary>
/// The module's localization resource; its English texts are in Localization/adminpanel/en.json.
/// </summary>
public class adminpanelResource
{
}
