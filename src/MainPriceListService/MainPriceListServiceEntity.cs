/*
 * Holds a tenant-scoped, fully audited aggregate that ties a price to a service within a main
 * price list, with both the list and the service held as value objects. Instances are built only
 * through the static factory, which copies the id and the price and builds both value objects from
 * the argument's nested data. After creation, UpdatePrice is the public way to change the price.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using gardenor.lims.adminpanel.Args.MainPriceListService;
namespace gardenor.lims.adminpanel.MainPriceListService;
public class MainPriceListServiceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
{
    #region Properties
    public Guid? TenantId { get; internal set; }
    public decimal ServicePrice { get; internal set; }
    public MainPriceListValueObject MainPriceList { get; internal set; }
    public MainPriceListServiceValueObject Service { get; internal set; }
    #endregion
    #region Constructors
    private MainPriceListServiceEntity(){}
    private MainPriceListServiceEntity(Guid id) : base(id) { }

    #endregion
    #region Factories
    public static MainPriceListServiceEntity Create(CreateMainPriceListServiceArgs args)
    {
        // The id comes from the arguments, not from this entity, so the caller must supply a
        // unique Guid.
        return new MainPriceListServiceEntity(args.Id)
        {
            ServicePrice = args.ServicePrice,
            MainPriceList = MainPriceListValueObject.Create(args.MainPriceList),
            Service = MainPriceListServiceValueObject.Create(args.Service),
        };
    }
    #endregion

    /// <summary>
    /// Any decimal is stored as given, including zero or a negative value.
    /// </summary>
    public void UpdatePrice(decimal newPrice)
    {
        ServicePrice = newPrice;
    }
}
