/*
 * Lookup row with a byte key that holds a gender name. Construction goes through Create, since the
 * parameterless constructor is private, and Name has an internal setter.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class GenderEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private GenderEnumEntity() { }

        private GenderEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static GenderEnumEntity Create(byte id, string name)
        {
            return new GenderEnumEntity(id, name);
        }
    }
}
