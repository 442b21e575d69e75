/*
 * An organization aggregate with tenant, audit, extra-property and entity-version support. Its
 * properties have internal setters, so code outside this assembly can read them but not assign
 * them. New instances come only from Create, which copies a CreateOrganizationArgs and folds the
 * flat region, city, state and country fields into one OrganizationAddressValueObject.
 * RemoveUserId later detaches the organization from its user.
 */
using gardenor.lims.adminpanel.Args.Organization;
using gardenor.lims.adminpanel.Enums;
using System;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Organization
{
    public class OrganizationEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties, IHasEntityVersion
    {
        public Guid? TenantId { get; internal set; }
        public string? Name { get; internal set; }
        public string? Email { get; internal set; }
        public string? PhoneNumber { get; internal set; }
        public OrganizationTypeEnum Type { get; internal set; }
        public bool AccessPortal { get; internal set; }
        public Guid? UserId { get; internal set; }
        public string? LoginUserName { get; internal set; }
        public string? Password { get; internal set; }
        public string? AddressLine { get; internal set; }
        public OrganizationAddressValueObject? Address { get; internal set; }
        public int EntityVersion { get; internal set; }

        private OrganizationEntity() { }

        private OrganizationEntity(Guid id) : base(id) { }
        /// <summary>
        /// The id comes from args.Id rather than being generated here. TenantId and EntityVersion
        /// are not set, so they keep their defaults. Address is always a new value object, even
        /// when every region field is null.
        /// </summary>
        public static OrganizationEntity Create(CreateOrganizationArgs args)
        {
            return new OrganizationEntity(args.Id)
            {
                Name = args.Name,
                Email = args.Email,
                PhoneNumber = args.PhoneNumber,
                Type = args.Type,
                AccessPortal = args.AccessPortal,
                UserId = args.UserId,
                LoginUserName = args.LoginUserName,
                Password = args.Password,
                AddressLine = args.AddressLine,
                Address = OrganizationAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName),
            };
        }

        /// <summary>
        /// Only the user link is cleared. LoginUserName and Password stay as they were.
        /// </summary>
        public void RemoveUserId()
        {
            UserId = null;
        }
    }
}
