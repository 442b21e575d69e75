/*
 * A service's price in a main price list, with copies of the list and the service.
 */
namespace gardenor.lims.adminpanel.Args.MainPriceListService;

public class CreateMainPriceListServiceArgs
{
    public Guid Id { get; set; }
    public decimal ServicePrice { get; set; }
    public CreateMainPriceListValueObjectArgs MainPriceList { get; set; }
    public CreateServiceValueObjectArgs Service { get; set; }
}
