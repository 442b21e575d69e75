/*
 * Input for creating a service: a caller-set id, codes, name, a non-nullable service type and
 * yes-or-no flags, plus lists of questions and child services that each pair an id with a name.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.Service;

public class CreateServiceArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string HISCode { get; set; }
    public string Name { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public bool IsPrintable { get; set; }
    public bool IsProfile { get; set; }
    public bool IsActive { get; set; }
    public List<ServiceQuestionArgs> Questions { get; set; }
    public List<ServiceChildServiceArgs> ChildServices { get; set; }
}
