/*
 * Data for a new currency: name, code, description, exchange rate, and its active and default
 * flags.
 */
namespace gardenor.lims.adminpanel.Args.Currency;

public class CreateCurrencyArgs
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public bool IsDefault { get; set; }
    public string Code { get; set; }
    public decimal ExchangeRate { get; set; }
    public string Description { get; set; }
}
