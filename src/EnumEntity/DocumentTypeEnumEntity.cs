/*
 * Lookup row with a byte key that names a document type. Instances are made through Create, which
 * passes the id to the base entity and stores the name unchecked.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class DocumentTypeEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private DocumentTypeEnumEntity() { }

        private DocumentTypeEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static DocumentTypeEnumEntity Create(byte id, string name)
        {
            return new DocumentTypeEnumEntity(id, name);
        }
    }
}
