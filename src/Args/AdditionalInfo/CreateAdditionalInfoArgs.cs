/*
 * Carries one additional-info value to attach to a record: the value, the record's kind and id,
 * and a copy of its type's id, name, validation pattern and obligatoriness.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.AdditionalInfo;

public class CreateAdditionalInfoArgs
{
    public Guid Id { get; set; }
    public string AdditionalInfoValue { get; set; }
    public string EntityType { get; set; }
    public Guid EntityTypeId { get; set; }
    public Guid AdditionalInfoTypeId { get; set; }
    public string AdditionalInfoTypeName { get; set; }
    public string ValidationRegex { get; set; }
    public ObligatorinessEnum Obligatoriness { get; set; }
}
