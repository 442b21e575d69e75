namespace gardenor.lims.adminpanel.Args.Currency;

/// <summary>
/// A null or blank field does not filter.
/// </summary>
public class CurrencyCreateFilteredQueryArgs
{
    public string Name { get; set; }
    public string Code { get; set; }
}
