/*
 * Copy of a main price list: id, code, name and active flag.
 */
namespace gardenor.lims.adminpanel.Args.MainPriceListService;

public class CreateMainPriceListValueObjectArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public bool ActiveStatus { get; set; }
}
