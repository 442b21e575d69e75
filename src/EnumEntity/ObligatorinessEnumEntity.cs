/*
 * Lookup row with a byte key that names an obligatoriness level. Create stores the given id and
 * name without checks, and Name can be reassigned only from inside this assembly.
 */
using Volo.Abp.Domain.Entities;  

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class ObligatorinessEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private ObligatorinessEnumEntity() { }

        private ObligatorinessEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static ObligatorinessEnumEntity Create(byte id, string name)
        {
            return new ObligatorinessEnumEntity(id, name);
        }
    }
}
