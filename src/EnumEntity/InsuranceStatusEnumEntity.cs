/*
 * Lookup row with a byte key that names an insurance status. Because the key is a byte, it allows
 * at most 256 distinct ids, from 0 to 255. Create stores whatever id and name it is given.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class InsuranceStatusEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private InsuranceStatusEnumEntity() { }

        private InsuranceStatusEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static InsuranceStatusEnumEntity Create(byte id, string name)
        {
            return new InsuranceStatusEnumEntity(id, name);
        }
    }
}
