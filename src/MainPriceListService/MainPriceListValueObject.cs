/*
 * Carries a price list's id, code, name and active status as a value, built by Create from its
 * args.
 */
using gardenor.lims.adminpanel.Args.MainPriceListService;
using gardenor.lims.adminpanel.Shared;

using System.Collections.Generic;

namespace gardenor.lims.adminpanel.MainPriceListService
{
    public class MainPriceListValueObject : SharedMainPriceListValueObject
    {

        public static MainPriceListValueObject Create(CreateMainPriceListValueObjectArgs args)
        {
            return new MainPriceListValueObject
            {
                Id = args.Id,
                Code = args.Code,
                Name = args.Name,
                ActiveStatus = args.ActiveStatus

            };
        }


        protected override IEnumerable<object> GetAtomicValues()
        {
            // Name is yielded before Code, the reverse of Create's order. All four copied fields
            // take part.
            yield return Id;
            yield return Name;
            yield return Code;
            yield return ActiveStatus;
        }
    }
}
