/*
 * Lookup row with a byte key that names a financial disclosure type. Create accepts any byte id
 * and any name, including null, and nothing here enforces that either is unique. Name is settable
 * only inside the assembly.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class FinancialDisclosureTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private FinancialDisclosureTypeEnumEntity() { }

        private FinancialDisclosureTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static FinancialDisclosureTypeEnumEntity Create(byte id, string name)
        {
            return new FinancialDisclosureTypeEnumEntity(id, name);
        }
    }
}
