/*
 * Lookup row with a byte key for a priority, holding a short code alongside the display name.
 * Create stores both strings as given, neither is checked for null or uniqueness, and both setters
 * are internal.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class PriorityEnumEntity : Entity<byte>
    {
        public string Code { get; internal set; }
        public string Name { get; internal set; }

        private PriorityEnumEntity() { }

        private PriorityEnumEntity(byte id, string code, string name) : base(id)
        {
            Id = id;
            Code = code;
            Name = name;
        }

        public static PriorityEnumEntity Create(byte id, string code, string name)
        {
            return new PriorityEnumEntity(id, code, name);
        }
    }
}
