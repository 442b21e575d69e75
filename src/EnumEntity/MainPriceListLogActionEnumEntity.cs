/*
 * Lookup row with a byte key that names an action recorded in main price list logs. Instances come
 * from Create, and the private parameterless constructor leaves Name null until it is set
 * internally.
 */
using Volo.Abp.Domain.Entities;

namespace gardenor.lims.adminpanel.EnumEntity
{
    public class MainPriceListLogActionEnumEntity : Entity<byte>
    {
        public string Name { get; internal set; }

        private MainPriceListLogActionEnumEntity() { }

        private MainPriceListLogActionEnumEntity(byte id, string name) : base(id)
        {
            Id = id;
            Name = name;
        }

        public static MainPriceListLogActionEnumEntity Create(byte id, string name)
        {
            return new MainPriceListLogActionEnumEntity(id, name);
        }
    }
   
}
