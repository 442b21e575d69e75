namespace gardenor.lims.adminpanel.Args.Currency;

/// <summary>
/// A null field keeps the current value.
/// </summary>
public class UpdateCurrencyArgs
{
    public string Name { get; set; }
    public bool? IsActive { get; set; }
    public bool? IsDefault { get; set; }
    public string Code { get; set; }
    public decimal? ExchangeRate { get; set; }
    public string Description { get; set; }
}
