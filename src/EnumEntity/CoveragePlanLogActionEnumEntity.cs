/*
 * Lookup row with a byte key that names one action recorded in coverage plan logs. Create builds
 * an instance from an id and a name without validation. Name has an internal setter, so code
 * outside the assembly can only read it.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class CoveragePlanLogActionEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private CoveragePlanLogActionEnumEntity() { }

        private CoveragePlanLogActionEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static CoveragePlanLogActionEnumEntity Create(byte id, string name)
        {
            return new CoveragePlanLogActionEnumEntity(id, name);
        }
    }
}
