/*
 * Lookup row with a byte key that pairs a display name with a format string. Unlike the other
 * lookup entities here, Name and Format have private setters, and the parameterless constructor is
 * protected rather than private, so subclasses can create blank instances.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class DateFormatEnumEntity : Entity<byte>
    {
        public string Name { get; private set; }
        public string Format { get; private set; }

        protected DateFormatEnumEntity() { }

        private DateFormatEnumEntity(byte id, string name, string format)
        {
            Id = id;
            Name = name;
            Format = format;
        }

        public static DateFormatEnumEntity Create(byte id, string name, string format)
        {
            return new DateFormatEnumEntity(id, name, format);
        }

    }
}
