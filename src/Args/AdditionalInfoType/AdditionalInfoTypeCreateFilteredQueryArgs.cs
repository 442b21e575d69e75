/*
 * Filter for additional-info type queries by entity type only.
 */
namespace gardenor.lims.adminpanel.Args.AdditionalInfoType;

public class AdditionalInfoTypeCreateFilteredQueryArgs
{
    public string EntityType { get; set; }
}
