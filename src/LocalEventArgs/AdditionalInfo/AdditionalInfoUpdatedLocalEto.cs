/*
 * Event data carrying an additional-info type's new name, regex and obligatoriness. It also holds
 * an entity id, a string entity type, the tenant and the acting user.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.LocalEventArgs.AdditionalInfo;

public class AdditionalInfoUpdatedLocalEto
{
    public Guid TenantId { get; set; }
    public CustomCurrentUser CurrentUser { get; set; }
    public Guid EntityId { get; set; }
    public Guid AdditionalInfoTypeId { get; set; }
    public string EntityType { get; set; }
    public string Name { get; set; }
    public string ValidationRegex { get; set; }
    public ObligatorinessEnum Obligatoriness { get; set; }
}
