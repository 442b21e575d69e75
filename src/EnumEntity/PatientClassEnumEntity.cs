/*
 * Lookup row with a byte key that names a patient class. It is built only via Create, and its Name
 * can be changed only by code in the same assembly.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class PatientClassEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private PatientClassEnumEntity() { }

        private PatientClassEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static PatientClassEnumEntity Create(byte id, string name)
        {
            return new PatientClassEnumEntity(id, name);
        }
    }
}
