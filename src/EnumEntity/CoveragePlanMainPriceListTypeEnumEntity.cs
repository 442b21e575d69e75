/*
 * Lookup row with a byte key that names a main price list type used by coverage plans. Both
 * constructors are private, so Create is the only public way to construct one, and Name is
 * writable only within the assembly.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class CoveragePlanMainPriceListTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private CoveragePlanMainPriceListTypeEnumEntity() { }

        private CoveragePlanMainPriceListTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static CoveragePlanMainPriceListTypeEnumEntity Create(byte id, string name)
        {
            return new CoveragePlanMainPriceListTypeEnumEntity(id, name);
        }
    }
}
