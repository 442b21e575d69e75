/*
 * Lookup row with a byte key that names a log type. It is created only through Create with an id
 * and a name, and its name is read-only outside this assembly.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class LogTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private LogTypeEnumEntity() { }

        private LogTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static LogTypeEnumEntity Create(byte id, string name)
        {
            return new LogTypeEnumEntity(id, name);
        }
    }
}
