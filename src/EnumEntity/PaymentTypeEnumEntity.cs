/*
 * Lookup row with a byte key that names a payment type. Create stores the id and the name
 * unchecked, and the private constructors allow no other public construction.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class PaymentTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private PaymentTypeEnumEntity() { }

        private PaymentTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static PaymentTypeEnumEntity Create(byte id, string name)
        {
            return new PaymentTypeEnumEntity(id, name);
        }
    }
}
