/*
 * Records one action taken on a price list, which may be tied to a single service with its old and
 * updated price and a discount or raise percentage. Create copies every field from the args,
 * including the creator, creation time, description and log type that are not declared in this
 * type. Because the constructor is private, Create is the only way to build one, and the internal
 * setters keep it read-only outside its assembly.
 */
using gardenor.lims.adminpanel.Args.MainPriceList;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.Shared;

using System;
using System.Collections.Generic;

namespace gardenor.lims.adminpanel.MainPriceList
{
    public class MainPriceListLogValueObject : LogValueObject
    {
        public Guid MainPriceListId { get; internal set; }
        public string MainPriceListCode { get; internal set; }
        public string MainPriceListName { get; internal set; }
        public MainPriceListLogActionEnum Action { get; internal set; }
        /// <summary>
        /// The service and price fields are nullable, so a log can leave them empty.
        /// </summary>
        public Guid? ServiceId { get; internal set; }
        public string ServiceHISCode { get; internal set; }
        public string ServiceCode { get; internal set; }
        public string ServiceName { get; internal set; }
        public decimal? ServiceOldPrice { get; internal set; }
        public decimal? ServiceUpdatedPrice { get; internal set; }
        public decimal? DiscountPersentage { get; internal set; }
        public decimal? RaisePercentage { get; internal set; }

        private MainPriceListLogValueObject() { }
        /// <summary>
        /// There is no validation here, so null or inconsistent arg values pass straight into the
        /// log.
        /// </summary>
        public static MainPriceListLogValueObject Create(CreateMainPriceListLogArgs args)
        {
            return new MainPriceListLogValueObject
            {
                MainPriceListId = args.MainPriceListId,
                MainPriceListCode = args.MainPriceListCode,
                MainPriceListName = args.MainPriceListName,
                Action = args.Action,
                ServiceId = args.ServiceId,
                ServiceHISCode = args.ServiceHISCode,
                ServiceCode = args.ServiceCode,
                ServiceName = args.ServiceName,
                ServiceOldPrice = args.ServiceOldPrice,
                ServiceUpdatedPrice = args.ServiceUpdatedPrice,
                DiscountPersentage = args.DiscountPersentage,
                RaisePercentage = args.RaisePercentage,
                CreatorId = args.CreatorId,
                CreatorName = args.CreatorName,
                CreationTime = args.CreationTime,
                ActionDescription=args.ActionDescription,
                LogType = args.LogType
            };
        }

        protected override IEnumerable<object> GetAtomicValues()
        {
            // Only the list id, code, name and action are yielded. Two logs of the same action
            // that differ only in service, prices, percentages or creator give identical atomic
            // values.
            yield return MainPriceListId;
            yield return MainPriceListCode;
            yield return MainPriceListName;
            yield return Action;
        }
    }
}
