/*
 * Lookup row with a byte key that names an action recorded in insurance provider logs. Create
 * forwards the id to the base Entity constructor and stores the name, which is read-only outside
 * this assembly.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class InsuranceProviderLogActionEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private InsuranceProviderLogActionEnumEntity() { }

        private InsuranceProviderLogActionEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static InsuranceProviderLogActionEnumEntity Create(byte id, string name)
        {
            return new InsuranceProviderLogActionEnumEntity(id, name);
        }
    }
}
