namespace gardenor.lims.adminpanel.Args.MainPriceListService;

/// <summary>
/// A service's new data, copied onto every price list row that holds the service's Id.
/// </summary>
public class UpdateServiceValueObjectArgs : CreateServiceValueObjectArgs
{
}
