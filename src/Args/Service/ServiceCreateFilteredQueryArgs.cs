/*
 * Optional criteria for narrowing a service query: a nullable service type and yes-or-no flags,
 * text for code, HIS code and name, ids for category, GL account and lab section, and text fields
 * named for lab sections, questions and child services.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.Service;

/// <summary>
/// A null or blank field does not filter.
/// </summary>
public class ServiceCreateFilteredQueryArgs
{
    public ServiceTypeEnum? ServiceType { get; set; }
    public bool? Taxable { get; set; }
    public bool? Discountable { get; set; }
    public bool? PreAuthorization { get; set; }
    public bool? Refundable { get; set; }
    public bool? IsPrintable { get; set; }
    public bool? IsProfile { get; set; }
    public bool? IsActive { get; set; }
    public string CodeFilter { get; set; }
    public string HISCodeFilter { get; set; }
    public string NameFilter { get; set; }
    public Guid? CategoryId { get; set; }
    public Guid? GlAccountId { get; set; }
    public Guid? LabSectionId { get; set; }
    public string LabSectionFilterName { get; set; }
    public string QuestionFilterName { get; set; }
    public string ChildServiceFilterName { get; set; }
}
