/*
 * Currency record of one tenant, built only through the static Create from the creation args.
 * After that only code in the same assembly can change it, because the constructor is private and
 * every setter is internal.
 */
using gardenor.lims.adminpanel.Args.Currency;

namespace gardenor.lims.adminpanel.Currency;

/// <summary>
/// Currency of one tenant. Name uniqueness is enforced by CurrencyManager, not by this type.
/// </summary>
public class CurrencyEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Name { get; internal set; }
    public bool IsActive { get; internal set; }
    public bool IsDefault { get; internal set; }
    public string Code { get; internal set; }
    public decimal ExchangeRate { get; internal set; }
    public string Description { get; internal set; }

    private CurrencyEntity(Guid id) : base(id) { }

    /// <summary>
    /// Copies every args field except TenantId, which this method leaves unset.
    /// </summary>
    public static CurrencyEntity Create(CreateCurrencyArgs args)
    {
        return new CurrencyEntity(args.Id)
        {
            Name = args.Name,
            IsActive = args.IsActive,
            IsDefault = args.IsDefault,
            Code = args.Code,
            ExchangeRate = args.ExchangeRate,
            Description = args.Description,
        };
    }
}
