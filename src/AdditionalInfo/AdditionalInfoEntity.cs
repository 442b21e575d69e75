/*
 * Holds one tenant-scoped additional-info value attached to another record, which is identified by
 * the EntityType string and EntityTypeId, together with a value object describing its type. Both
 * constructors are private, so new instances come only through the static Create factory, which
 * fills every field from the args except TenantId and EntityVersion.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using Volo.Abp.Auditing;

namespace gardenor.lims.adminpanel.AdditionalInfo;

public class AdditionalInfoEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public string AdditionalInfoValue { get; internal set; }
    public string EntityType { get; internal set; }
    public Guid EntityTypeId { get; internal set; }
    public AdditionalInfoTypeValueObject AdditionalInfoType { get; internal set; }
    public int EntityVersion { get; internal set; }

    private AdditionalInfoEntity()
    {        
    }
    private AdditionalInfoEntity(CreateAdditionalInfoArgs args)  : base(args.Id)
    {    
        AdditionalInfoValue = args.AdditionalInfoValue;
        EntityTypeId = args.EntityTypeId;
        EntityType = args.EntityType;
        // Builds the type value object from four args fields: type id, type name, validation regex
        // and obligatoriness.
        AdditionalInfoType = AdditionalInfoTypeValueObject.Create(args.AdditionalInfoTypeId,args.AdditionalInfoTypeName, args.ValidationRegex,args.Obligatoriness);
    }   
    public static AdditionalInfoEntity Create(CreateAdditionalInfoArgs args)
    {
        return new AdditionalInfoEntity(args);
    }
}
