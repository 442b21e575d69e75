/*
 * Filter selecting the services of one main price list by id.
 */
namespace gardenor.lims.adminpanel.Args.MainPriceListService;

public class MainPriceListServiceCreateFilteredQueryArgs
{
    public Guid MainPriceListId { get; set; }
}
