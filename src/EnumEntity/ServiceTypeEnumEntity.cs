/*
 * Lookup row with a byte key that names a service type. Instances come only from Create, and Name
 * is read-only to code outside the assembly.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class ServiceTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private ServiceTypeEnumEntity() { }

        private ServiceTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static ServiceTypeEnumEntity Create(byte id, string name)
        {
            return new ServiceTypeEnumEntity(id, name);
        }
    }
}
