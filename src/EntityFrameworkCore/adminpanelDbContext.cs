/*
 * Defines the module's EF Core context: the tables it exposes, and a model build in three steps.
 * ABP configures its own model first, then every configuration class in this assembly is applied,
 * then each byte-keyed entity's Id is marked as never generated. The repositories work against
 * this context, and the module registers it with a generic repository for every entity it exposes.
 */
using gardenor.lims.adminpanel.LocalizationText;
using gardenor.lims.adminpanel.Currency;
using gardenor.lims.adminpanel.PatientLocation;
using gardenor.lims.adminpanel.Phlebotomist;
using gardenor.lims.adminpanel.ProviderCategory;
using gardenor.lims.adminpanel.AdditionalInfo;
using gardenor.lims.adminpanel.AdditionalInfoType;
using gardenor.lims.adminpanel.City;
using gardenor.lims.adminpanel.Country;
using gardenor.lims.adminpanel.EnumEntity;
using gardenor.lims.adminpanel.IdentityType;
using gardenor.lims.adminpanel.MainPriceList;
using gardenor.lims.adminpanel.MainPriceListService;
using gardenor.lims.adminpanel.Nationality;
using gardenor.lims.adminpanel.Region;
using gardenor.lims.adminpanel.Service;
using gardenor.lims.adminpanel.Specialty;
using gardenor.lims.adminpanel.State;
using gardenor.lims.adminpanel.Tag;
using gardenor.lims.adminpanel.Title;
using gardenor.lims.adminpanel.Announcement;
using gardenor.lims.adminpanel.Branch;
using gardenor.lims.adminpanel.Organization;
using gardenor.lims.adminpanel.ReferringFacility;
using gardenor.lims.adminpanel.RefundReason;
using gardenor.lims.adminpanel.GlabUser;
using gardenor.lims.adminpanel.Doctor;
using gardenor.lims.adminpanel.Patient;
using gardenor.lims.adminpanel.InsuranceProvider;
using gardenor.lims.adminpanel.CoveragePlan;
using gardenor.lims.adminpanel.CoveragePlanService;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Identity;

namespace gardenor.lims.adminpanel.EntityFrameworkCore;

/// <summary>
/// The module's DbContext: a DbSet for each entity; the IEntityTypeConfiguration classes beside it
/// map value objects as owned types.
/// </summary>
public class adminpanelDbContext(DbContextOptions<adminpanelDbContext> options)
    : AbpDbContext<adminpanelDbContext>(options)
{
    /// <summary>
    /// Each DbSet names a table for direct queries. Through AddDefaultRepositories with
    /// includeAllEntities, each one also gets a generic repository.
    /// </summary>
    public DbSet<SpecialtyEntity> Specialties { get; set; }
    public DbSet<LocalizationTextEntity> LocalizationTexts { get; set; }
    /// <summary>
    /// Listing the identity user and role types here puts them into this context's model, so they
    /// get repositories like the module's own entities.
    /// </summary>
    public DbSet<IdentityUser> Users { get; set; }
    public DbSet<IdentityRole> Roles { get; set; }
    public DbSet<CurrencyEntity> Currencies { get; set; }
    public DbSet<ProviderCategoryEntity> ProviderCategories { get; set; }
    public DbSet<PatientLocationEntity> PatientLocations { get; set; }
    public DbSet<PhlebotomistEntity> Phlebotomists { get; set; }
    public DbSet<AdditionalInfoTypeEntity> AdditionalInfoTypes { get; set; }
    public DbSet<AdditionalInfoEntity> AdditionalInfos { get; set; }
    public DbSet<CountryEntity> Countries { get; set; }
    public DbSet<StateEntity> States { get; set; }
    public DbSet<CityEntity> Cities { get; set; }
    public DbSet<RegionEntity> Regions { get; set; }
    public DbSet<NationalityEntity> Nationalities { get; set; }
    public DbSet<IdentityTypeEntity> IdentityTypes { get; set; }
    public DbSet<TitleEntity> Titles { get; set; }
    public DbSet<TagEntity> Tags { get; set; }
    public DbSet<BranchEntity> Branches { get; set; }
    public DbSet<OrganizationEntity> Organizations { get; set; }
    public DbSet<ReferringFacilityEntity> ReferringFacilities { get; set; }
    public DbSet<AnnouncementEntity> Announcements { get; set; }
    public DbSet<RefundReasonEntity> RefundReasons { get; set; }
    /// <summary>
    /// ServiceServiceRepository queries this set for the parents of a child service.
    /// </summary>
    public DbSet<ServiceEntity> Services { get; set; }
    public DbSet<MainPriceListEntity> MainPriceLists { get; set; }
    /// <summary>
    /// MainPriceListServiceRepository reads this set directly in its insert-or-update path.
    /// FindAsync there first looks among rows the context already tracks, and only then queries the
    /// store.
    /// </summary>
    public DbSet<MainPriceListServiceEntity> MainPriceListServices { get; set; }
    public DbSet<GlabUserEntity> GlabUsers { get; set; }
    public DbSet<DoctorEntity> Doctors { get; set; }
    public DbSet<PatientEntity> Patients { get; set; }
    public DbSet<InsuranceProviderEntity> InsuranceProviders { get; set; }
    public DbSet<CoveragePlanEntity> CoveragePlans { get; set; }
    public DbSet<CoveragePlanServiceEntity> CoveragePlanServices { get; set; }
    /// <summary>
    /// Any of these lookup sets whose key is a byte falls under the rule at the end of
    /// OnModelCreating, which keeps the given key values.
    /// </summary>
    public DbSet<BloodGroupEnumEntity> BloodGroupEnums { get; set; }
    public DbSet<CoveragePlanLogActionEnumEntity> CoveragePlanLogActionEnums { get; set; }
    public DbSet<CoveragePlanMainPriceListTypeEnumEntity> CoveragePlanMainPriceListTypeEnums { get; set; }
    public DbSet<DateFormatEnumEntity> DateFormatEnums { get; set; }
    public DbSet<DocumentTypeEnumEntity> DocumentTypeEnums { get; set; }
    public DbSet<FinancialDisclosureTypeEnumEntity> FinancialDisclosureTypeEnums { get; set; }
    public DbSet<GenderEnumEntity> GenderEnums { get; set; }
    public DbSet<InsuranceProviderLogActionEnumEntity> InsuranceProviderLogActionEnums { get; set; }
    public DbSet<InsuranceStatusEnumEntity> InsuranceStatusEnums { get; set; }
    public DbSet<LogTypeEnumEntity> LogTypeEnums { get; set; }
    public DbSet<MainPriceListLogActionEnumEntity> MainPriceListLogActionEnums { get; set; }
    public DbSet<ObligatorinessEnumEntity> ObligatorinessEnums { get; set; }
    public DbSet<OrganizationTypeEnumEntity> OrganizationTypeEnums { get; set; }
    public DbSet<PatientClassEnumEntity> PatientClassEnums { get; set; }
    public DbSet<PaymentTypeEnumEntity> PaymentTypeEnums { get; set; }
    public DbSet<PriorityEnumEntity> PriorityEnums { get; set; }
    public DbSet<ServiceTypeEnumEntity> ServiceTypeEnums { get; set; }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call comes first, so ABP's own mappings are in the model before this assembly's
        // configurations add to them.
        base.OnModelCreating(builder);
        // Picks up every IEntityTypeConfiguration class in this assembly, including the owned-type
        // mappings that the loop below needs in order to skip value objects.
        builder.ApplyConfigurationsFromAssembly(typeof(adminpanelDbContext).Assembly);

        // Lookup keys (the byte value of an enum member, 0 included) are given, never generated.
        foreach (var entityType in builder.Model.GetEntityTypes()
                     .Where(t => !t.IsOwned() && t.FindPrimaryKey()?.Properties.Single().ClrType == typeof(byte)))
        {
            // Without this, EF Core treats an integer key of zero as unset and generates a value,
            // so a lookup row for an enum member of value 0 would not keep its id. The property is
            // looked up by the name Id. Single requires every non-owned entity that has a key to
            // have exactly one key property.
            builder.Entity(entityType.ClrType).Property("Id").ValueGeneratedNever();
        }
    }
}
