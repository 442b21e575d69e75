/*
 * Lookup row with a byte key that names an organization type. Create passes the id to the base
 * entity and stores the name as given, and Name has an internal setter.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class OrganizationTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private OrganizationTypeEnumEntity() { }

        private OrganizationTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static OrganizationTypeEnumEntity Create(byte id, string name)
        {
            return new OrganizationTypeEnumEntity(id, name);
        }
    }
}
