/*
 * Data for a new main price list: id, code, name, note and active flag.
 */
namespace gardenor.lims.adminpanel.Args.MainPriceList;

public class CreateMainPriceListArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string Note { get; set; }
    public bool ActiveStatus { get; set; }
}
