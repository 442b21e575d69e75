/*
 * Copy of a service as a main price list row holds it: HIS code, code, name, type, and its tax,
 * discount, pre-authorization, refund, print, profile and active flags;
 * UpdateServiceValueObjectArgs inherits it.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.MainPriceListService;

public class CreateServiceValueObjectArgs
{
    public Guid Id { get; set; }
    public string HISCode { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public ServiceTypeEnum ServiceType { get; set; }
    public bool Taxable { get; set; }
    public bool Discountable { get; set; }
    public bool PreAuthorization { get; set; }
    public bool Refundable { get; set; }
    public bool IsPrintable { get; set; }
    public bool IsProfile { get; set; }
    public bool IsActive { get; set; }
}
