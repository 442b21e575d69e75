/*
 * Lookup row for a blood group, with a byte key and a display name. New instances come only from
 * Create, and Name can be changed only from inside this assembly.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class BloodGroupEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private BloodGroupEnumEntity() { }

        private BloodGroupEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static BloodGroupEnumEntity Create(byte id, string name)
        {
            return new BloodGroupEnumEntity(id, name);
        }
    }
}
