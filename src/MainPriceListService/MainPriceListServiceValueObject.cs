/*
 * Describes a service as a value. Create copies the id, codes, name, type and seven flags from the
 * args, and GetAtomicValues yields all twelve of those fields in a fixed order.
 */
using gardenor.lims.adminpanel.Args.MainPriceListService;
using gardenor.lims.adminpanel.Shared;

using System.Collections.Generic;

namespace gardenor.lims.adminpanel.MainPriceListService
{
    public class MainPriceListServiceValueObject : SharedServiceValueObject
    {

        public static MainPriceListServiceValueObject Create(CreateServiceValueObjectArgs args)
        {
            // The object initializer sets inherited properties, so their set accessors in
            // SharedServiceValueObject must be reachable from this type.
            return new MainPriceListServiceValueObject
            {
                Id = args.Id,
                HISCode = args.HISCode,
                Code = args.Code,
                Name = args.Name,
                ServiceType = args.ServiceType,
                Taxable = args.Taxable,
                Discountable = args.Discountable,
                PreAuthorization = args.PreAuthorization,
                Refundable = args.Refundable,
                IsPrintable = args.IsPrintable,
                IsProfile = args.IsProfile,
                IsActive = args.IsActive

            };
        }

        protected override IEnumerable<object> GetAtomicValues()
        {
            // Every copied field takes part, including Id. Two services with the same codes but
            // different ids therefore give different atomic values.
            yield return Id;
            yield return HISCode;
            yield return Code;
            yield return Name;
            yield return ServiceType;
            yield return Taxable;
            yield return Discountable;
            yield return PreAuthorization;
            yield return Refundable;
            yield return IsPrintable;
            yield return IsProfile;
            yield return IsActive;
        }
    }
}
