/*
 * Seeds the admin panel's reference data when ABP data seeding runs. It adds additional-info
 * types, a country, state, city and region chain, lookup tables mirrored from enums, a currency, a
 * provider category, a price list, an insurance provider and a coverage plan, and it merges role
 * names into the admin role. SeedAsync awaits private steps in a fixed order. Steps pass data
 * forward through private properties: each location, currency, category, price list and provider
 * step stores the Id, name and, where present, code of the row it inserted or found. Later steps
 * copy those properties, and most steps insert only when a count or name check finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Guids;
using gardenor.lims.shared.Common;
using gardenor.lims.adminpanel.Enums;
using gardenor.lims.adminpanel.EnumEntity;
using gardenor.lims.adminpanel.AdditionalInfoType;
using gardenor.lims.adminpanel.Country;
using gardenor.lims.adminpanel.State;
using gardenor.lims.adminpanel.Region;
using gardenor.lims.adminpanel.City;
using gardenor.lims.adminpanel.Args.AdditionalInfoType;
using gardenor.lims.adminpanel.Service;
using gardenor.lims.adminpanel.MainPriceList;
using Volo.Abp.Identity;
using System.Linq.Expressions;
using gardenor.lims.adminpanel.InsuranceProvider;
using gardenor.lims.adminpanel.Args.CoveragePlan;
using gardenor.lims.adminpanel.Args.Currency;
using gardenor.lims.adminpanel.Args.InsuranceProvider;
using gardenor.lims.adminpanel.Args.MainPriceList;
using gardenor.lims.adminpanel.CoveragePlan;
using gardenor.lims.adminpanel.Currency;
using gardenor.lims.adminpanel.ProviderCategory;

using static gardenor.lims.adminpanel.Permissions.AdminpanelPermissions;

namespace gardenor.lims.adminpanel.Data;

/* This is used to seed initial data for the application. */
public class adminpanelDataSeederContributor(
    IGuidGenerator guidGenerator,
    IRepository<AdditionalInfoTypeEntity, Guid> additionalInfoTypeRepository,
    IRepository<IdentityUser> userRepository,
    IRepository<IdentityRole> roleRepository,
    IdentityUserManager userManager,
    IRepository<CountryEntity, Guid> countryRepository,
    IRepository<StateEntity, Guid> stateRepository,
    IRepository<CityEntity, Guid> cityRepository,
    IRepository<RegionEntity, Guid> regionRepository,
    IRepository<ObligatorinessEnumEntity> obligatorinessEnumRepository,
    IRepository<ServiceTypeEnumEntity> serviceTypeEnumRepository,
    IRepository<OrganizationTypeEnumEntity> organizationTypeEnumRepository,
    IRepository<InsuranceStatusEnumEntity> insuranceStatusEnumRepository,
    IRepository<MainPriceListLogActionEnumEntity> mainPriceListLogActionEnumRepository,
    IRepository<PaymentTypeEnumEntity, byte> paymentTypeEnumRepository,
    IRepository<FinancialDisclosureTypeEnumEntity, byte> financialDisclosureTypeEnumRepository,
    IRepository<PriorityEnumEntity, byte> priorityEnumRepository,
    IRepository<BloodGroupEnumEntity> bloodGroupEnumRepository,
    IRepository<GenderEnumEntity> genderEnumRepository,
    IRepository<CoveragePlanLogActionEnumEntity> coveragePlanLogActionEnumRepository,
    IRepository<CoveragePlanMainPriceListTypeEnumEntity> coveragePlanMainPriceListTypeEnumRepository,
    IRepository<LogTypeEnumEntity> logTypeEnumRepository,
    IRepository<InsuranceProviderLogActionEnumEntity> insuranceProviderLogActionEnumRepository,
    IServiceServiceRepository serviceServiceRepository,
    ICoveragePlanRepository coveragePlanRepository,
    IRepository<MainPriceListEntity, Guid> mainPriceListRepository,
    IRepository<InsuranceProviderEntity, Guid> providerRepository,
    IRepository<ProviderCategoryEntity, Guid> providerCategoryRepository,
    IRepository<PatientClassEnumEntity> patientClassEnumRepository,
    IRepository<DocumentTypeEnumEntity> documentTypeEnumRepository,
    IRepository<DateFormatEnumEntity> dateFormatEnumRepository,
    IRepository<CurrencyEntity> currencyRepository
    ) : IDataSeedContributor, ITransientDependency
{
    // Primary-constructor parameters are copied into fields. The class is registered as transient,
    // so each resolved instance has its own fields and its own seeding state in the properties
    // below.
    private readonly IGuidGenerator GuidGenerator = guidGenerator;
    private readonly IRepository<AdditionalInfoTypeEntity, Guid> AdditionalInfoTypeRepository = additionalInfoTypeRepository;
    private readonly IRepository<CountryEntity, Guid> CountryRepository = countryRepository;
    private readonly IRepository<StateEntity, Guid> StateRepository = stateRepository;
    private readonly IRepository<CityEntity, Guid> CityRepository = cityRepository;
    private readonly IRepository<RegionEntity, Guid> RegionRepository = regionRepository;
    private readonly IRepository<IdentityUser> UserRepository = userRepository;
    private readonly IRepository<IdentityRole> RoleRepository = roleRepository;
    private readonly IdentityUserManager UserManager = userManager;
    private readonly IRepository<ObligatorinessEnumEntity> ObligatorinessEnumRepository = obligatorinessEnumRepository;
    private readonly IRepository<ServiceTypeEnumEntity> ServiceTypeEnumRepository = serviceTypeEnumRepository;
    private readonly IRepository<OrganizationTypeEnumEntity> OrganizationTypeEnumRepository = organizationTypeEnumRepository;
    private readonly IRepository<InsuranceStatusEnumEntity> InsuranceStatusEnumRepository = insuranceStatusEnumRepository;
    private readonly IRepository<MainPriceListLogActionEnumEntity> MainPriceListLogActionEnumRepository = mainPriceListLogActionEnumRepository;
    private readonly IRepository<PaymentTypeEnumEntity, byte> PaymentTypeEnumRepository = paymentTypeEnumRepository;
    private readonly IRepository<FinancialDisclosureTypeEnumEntity, byte> FinancialDisclosureTypeEnumRepository = financialDisclosureTypeEnumRepository;
    private readonly IRepository<PriorityEnumEntity, byte> PriorityEnumRepository = priorityEnumRepository;
    private readonly IRepository<BloodGroupEnumEntity> BloodGroupEnumRepository = bloodGroupEnumRepository;
    private readonly IRepository<GenderEnumEntity> GenderEnumRepository = genderEnumRepository;
    private readonly IRepository<CoveragePlanLogActionEnumEntity> CoveragePlanLogActionEnumRepository = coveragePlanLogActionEnumRepository;
    private readonly IRepository<CoveragePlanMainPriceListTypeEnumEntity> CoveragePlanMainPriceListTypeEnumRepository = coveragePlanMainPriceListTypeEnumRepository;
    private readonly IRepository<LogTypeEnumEntity> LogTypeEnumRepository = logTypeEnumRepository;
    private readonly IRepository<InsuranceProviderLogActionEnumEntity> InsuranceProviderLogActionEnumRepository = insuranceProviderLogActionEnumRepository;
    private readonly IServiceServiceRepository ServiceServiceRepository = serviceServiceRepository;
    private readonly IRepository<MainPriceListEntity, Guid> MainPriceListRepository = mainPriceListRepository;
    private readonly IRepository<InsuranceProviderEntity, Guid> ProviderRepository = providerRepository;
    private readonly IRepository<ProviderCategoryEntity, Guid> ProviderCategoryRepository = providerCategoryRepository;
    private readonly ICoveragePlanRepository CoveragePlanRepository = coveragePlanRepository;
    private readonly IRepository<PatientClassEnumEntity> PatientClassEnumRepository = patientClassEnumRepository;
    private readonly IRepository<DocumentTypeEnumEntity> DocumentTypeEnumRepository = documentTypeEnumRepository;
    private readonly IRepository<DateFormatEnumEntity> DateFormatEnumRepository = dateFormatEnumRepository;
    private readonly IRepository<CurrencyEntity> CurrencyRepository = currencyRepository;

    // These properties carry results from one step to the next within a single SeedAsync call.
    // Until the step that sets them has run, they hold Guid.Empty or null. A consumer such as
    // ProviderAsync called out of order would write those defaults into its new row.
    private Guid CountryId { get; set; }
    private string CountryName { get; set; }
    private Guid StateId { get; set; }
    private string StateName { get; set; }
    private Guid CityId { get; set; }
    private string CityName { get; set; }
    private Guid RegionId { get; set; }
    private string RegionName { get; set; }

    private Guid ProviderCategoryId { get; set; }
    private string ProviderCategoryName { get; set; }
    private Guid MainPriceListId { get; set; }
    private string MainPriceListName { get; set; }
    private string MainPriceListCode { get; set; }
    private Guid ProviderId { get; set; }
    private string ProviderName { get; set; }
    private string ProviderCode { get; set; }
    private Guid CurrencyId { get; set; }
    private string CurrencyName { get; set; }
    private string CurrencyCode { get; set; }
    private Guid BranchId = Guid.Parse("7fad1ebd-9e2b-48ea-88ab-13fef2fa0491");

    // The context argument is not read. Each step is awaited before the next starts, and the
    // shared properties rely on that sequencing.
    public async Task SeedAsync(DataSeedContext context)
    {

        // Depends on no other step and sets no shared property.
        await AdditionalInfoTypeAsync();


        // Each later location step filters by, or copies, the Id chosen by the step before it, so
        // these four stay in this order and before ProviderAsync.
        await CountryAsync();
        await StateAsync();
        await CityAsync();
        await RegionAsync();


        // Runs on every seed, not only on an empty database.
        await ChangesOnOtherRolePermissionsSeed();


        // The enum steps do not read or set shared properties, so their order among themselves
        // does not change the data.
        await PaymentTypeEnumAsync();
        await ObligatorinessEnumAsync();
        await ServiceTypeEnumAsync();
        await OrganizationTypeEnumAsync();
        await InsuranceStatusEnumAsync();
        await MainPriceListLogActionEnumAsync();
        await FinancialDisclosureTypeEnumAsync();
        await PriorityEnumAsync();
        await GenderEnumAsync();
        await BloodGroupEnumAsync();
        await CoveragePlanLogActionEnumAsync();
        await CoveragePlanMainPriceListTypeEnumAsync();
        await LogTypeEnumAsync();

        await DateFormatEnumAsync();
        await InsuranceProviderLogActionEnumAsync();
        await PatientClassEnumAsync();
        await DocumentTypeEnumAsync();


        // CoveragePlanAsync reads what these four store. ProviderAsync also needs
        // ProviderCategoryAsync to have run first, for the category Id and name.
        await CurrencyAsync();
        await ProviderCategoryAsync();
        await MainPriceListAsync();
        await ProviderAsync();

        await CoveragePlanAsync();
    }

    // Pattern shared by the enum steps. Only when the table has no rows does each enum member
    // become one row of its value converted to byte and its member name, so a member Foo with
    // value 3 becomes (3, "Foo"). The guard is a row count, so members added to the enum later are
    // not inserted once any row exists. A value above 255 or below 0 makes Convert.ToByte throw
    // OverflowException before anything is inserted.
    private async Task ObligatorinessEnumAsync()
    {
        if (await ObligatorinessEnumRepository.GetCountAsync() == 0)
        {
            var ObligatorinessEnumEntityList = new List<ObligatorinessEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(ObligatorinessEnum)))
            {
                ObligatorinessEnumEntityList.Add(ObligatorinessEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(ObligatorinessEnum), item)));
            }
            // The whole list goes in with one InsertManyAsync call after the loop finishes.
            await ObligatorinessEnumRepository.InsertManyAsync(ObligatorinessEnumEntityList);
        }
    }
    private async Task ServiceTypeEnumAsync()
    {
        if (await ServiceTypeEnumRepository.GetCountAsync() == 0)
        {
            var ServiceTypeEnumEntityList = new List<ServiceTypeEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(ServiceTypeEnum)))
            {
                ServiceTypeEnumEntityList.Add(ServiceTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(ServiceTypeEnum), item)));
            }
            await ServiceTypeEnumRepository.InsertManyAsync(ServiceTypeEnumEntityList);
        }
    }
    private async Task OrganizationTypeEnumAsync()
    {
        if (await OrganizationTypeEnumRepository.GetCountAsync() == 0)
        {
            var OrganizationTypeEnumEntityList = new List<OrganizationTypeEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(OrganizationTypeEnum)))
            {
                OrganizationTypeEnumEntityList.Add(OrganizationTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(OrganizationTypeEnum), item)));
            }
            await OrganizationTypeEnumRepository.InsertManyAsync(OrganizationTypeEnumEntityList);
        }
    }
    private async Task InsuranceStatusEnumAsync()
    {
        if (await InsuranceStatusEnumRepository.GetCountAsync() == 0)
        {
            var InsuranceStatusEnumEntityList = new List<InsuranceStatusEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(InsuranceStatusEnum)))
            {
                InsuranceStatusEnumEntityList.Add(InsuranceStatusEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(InsuranceStatusEnum), item)));
            }
            await InsuranceStatusEnumRepository.InsertManyAsync(InsuranceStatusEnumEntityList);
        }
    }
    // The log-action tables for price lists, coverage plans and insurance providers follow the
    // same count-guarded pattern and do not reference the seeded entities.
    private async Task MainPriceListLogActionEnumAsync()
    {
        if (await MainPriceListLogActionEnumRepository.GetCountAsync() == 0)
        {
            var MainPriceListLogActionEnumEntityList = new List<MainPriceListLogActionEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(MainPriceListLogActionEnum)))
            {
                MainPriceListLogActionEnumEntityList.Add(MainPriceListLogActionEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(MainPriceListLogActionEnum), item)));
            }
            await MainPriceListLogActionEnumRepository.InsertManyAsync(MainPriceListLogActionEnumEntityList);
        }
    }
    private async Task FinancialDisclosureTypeEnumAsync()
    {
        if (await FinancialDisclosureTypeEnumRepository.GetCountAsync() == 0)
        {
            var FinancialDisclosureTypeEnumEntityList = new List<FinancialDisclosureTypeEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(FinancialDisclosureTypeEnum)))
            {
                FinancialDisclosureTypeEnumEntityList.Add(FinancialDisclosureTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(FinancialDisclosureTypeEnum), item)));
            }
            await FinancialDisclosureTypeEnumRepository.InsertManyAsync(FinancialDisclosureTypeEnumEntityList);
        }
    }
    // Unlike the other enum steps, this passes the value twice: once as a byte and once as its
    // decimal string. A member with value 2 yields Create(2, "2", name).
    private async Task PriorityEnumAsync()
    {
        if (await PriorityEnumRepository.GetCountAsync() == 0)
        {
            var PriorityEnumEntityList = new List<PriorityEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(PriorityEnum)))
            {
                PriorityEnumEntityList.Add(PriorityEnumEntity.Create(Convert.ToByte(item), Convert.ToByte(item).ToString(), Enum.GetName(typeof(PriorityEnum), item)));
            }
            await PriorityEnumRepository.InsertManyAsync(PriorityEnumEntityList);
        }
    }
    private async Task GenderEnumAsync()
    {
        if (await GenderEnumRepository.GetCountAsync() == 0)
        {
            List<GenderEnumEntity> genderEnumEntityList = [];
            foreach (var item in Enum.GetValues(typeof(GenderEnum)))
            {
                genderEnumEntityList.Add(GenderEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(GenderEnum), item)));
            }
            await GenderEnumRepository.InsertManyAsync(genderEnumEntityList);
        }
    }
    // Payment types, financial disclosure types and priorities use byte-keyed repositories, but
    // their rows are built the same way as the other enum steps.
    private async Task PaymentTypeEnumAsync()
    {
        if (await PaymentTypeEnumRepository.GetCountAsync() == 0)
        {
            var PaymentTypeEnumEntityList = new List<PaymentTypeEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(PaymentTypeEnum)))
            {
                PaymentTypeEnumEntityList.Add(PaymentTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(PaymentTypeEnum), item)));
            }
            await PaymentTypeEnumRepository.InsertManyAsync(PaymentTypeEnumEntityList);
        }
    }
    private async Task BloodGroupEnumAsync()
    {
        if (await BloodGroupEnumRepository.GetCountAsync() == 0)
        {
            List<BloodGroupEnumEntity> bloodGroupEnumEntityList = [];
            foreach (var item in Enum.GetValues(typeof(BloodGroupEnum)))
            {
                bloodGroupEnumEntityList.Add(BloodGroupEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(BloodGroupEnum), item)));
            }
            await BloodGroupEnumRepository.InsertManyAsync(bloodGroupEnumEntityList);
        }
    }
    private async Task CoveragePlanLogActionEnumAsync()
    {
        if (await CoveragePlanLogActionEnumRepository.GetCountAsync() == 0)
        {
            List<CoveragePlanLogActionEnumEntity> coveragePlanLogActionEnumEntityList = [];
            foreach (var item in Enum.GetValues(typeof(CoveragePlanLogActionEnum)))
            {
                coveragePlanLogActionEnumEntityList.Add(CoveragePlanLogActionEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(CoveragePlanLogActionEnum), item)));
            }
            await CoveragePlanLogActionEnumRepository.InsertManyAsync(coveragePlanLogActionEnumEntityList);
        }
    }
    private async Task CoveragePlanMainPriceListTypeEnumAsync()
    {
        if (await CoveragePlanMainPriceListTypeEnumRepository.GetCountAsync() == 0)
        {
            List<CoveragePlanMainPriceListTypeEnumEntity> coveragePlanMainPriceListTypeEnumEntityList = [];
            foreach (var item in Enum.GetValues(typeof(CoveragePlanMainPriceListTypeEnum)))
            {
                coveragePlanMainPriceListTypeEnumEntityList.Add(CoveragePlanMainPriceListTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(CoveragePlanMainPriceListTypeEnum), item)));
            }
            await CoveragePlanMainPriceListTypeEnumRepository.InsertManyAsync(coveragePlanMainPriceListTypeEnumEntityList);
        }
    }
    private async Task LogTypeEnumAsync()
    {
        if (await LogTypeEnumRepository.GetCountAsync() == 0)
        {
            List<LogTypeEnumEntity> logTypeEnumEntityList = [];
            foreach (var item in Enum.GetValues(typeof(LogTypeEnum)))
            {
                logTypeEnumEntityList.Add(LogTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(LogTypeEnum), item)));
            }
            await LogTypeEnumRepository.InsertManyAsync(logTypeEnumEntityList);
        }
    }
    // The foreach casts each value to DateFormatEnum so it can be passed to
    // DateFormatOptions.GetDateFormat. That result is stored as a third column beside the byte and
    // the name from ToString().
    private async Task DateFormatEnumAsync()
    {
        if (await DateFormatEnumRepository.GetCountAsync() == 0)
        {
            var list = new List<DateFormatEnumEntity>();
            var dateFormatEnum = Enum.GetValues(typeof(DateFormatEnum));
            foreach (DateFormatEnum item in dateFormatEnum)
            {
                list.Add(DateFormatEnumEntity.Create(Convert.ToByte(item), item.ToString(), Common.DateFormatOptions.GetDateFormat(item)));
            }
            await DateFormatEnumRepository.InsertManyAsync(list);
        }
    }
    private async Task InsuranceProviderLogActionEnumAsync()
    {
        if (await InsuranceProviderLogActionEnumRepository.GetCountAsync() == 0)
        {
            var insuranceProviderLogActionEnumEntityList = new List<InsuranceProviderLogActionEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(InsuranceProviderLogActionEnum)))
            {
                insuranceProviderLogActionEnumEntityList.Add(InsuranceProviderLogActionEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(InsuranceProviderLogActionEnum), item)));
            }
            await InsuranceProviderLogActionEnumRepository.InsertManyAsync(insuranceProviderLogActionEnumEntityList);
        }
    }
    private async Task PatientClassEnumAsync()
    {
        if (await PatientClassEnumRepository.GetCountAsync() == 0)
        {
            var patientClassEnumEntityList = new List<PatientClassEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(PatientClassEnum)))
            {
                patientClassEnumEntityList.Add(PatientClassEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(PatientClassEnum), item)));
            }
            await PatientClassEnumRepository.InsertManyAsync(patientClassEnumEntityList);
        }
    }
    private async Task DocumentTypeEnumAsync()
    {
        if (await DocumentTypeEnumRepository.GetCountAsync() == 0)
        {
            var documentTypeEnumEntityList = new List<DocumentTypeEnumEntity>();
            foreach (var item in Enum.GetValues(typeof(DocumentTypeEnum)))
            {
                documentTypeEnumEntityList.Add(DocumentTypeEnumEntity.Create(Convert.ToByte(item), Enum.GetName(typeof(DocumentTypeEnum), item)));
            }
            await DocumentTypeEnumRepository.InsertManyAsync(documentTypeEnumEntityList);
        }
    }

    // Uses CountAsync rather than GetCountAsync, with the same guard: the seven types are inserted
    // only into an empty table.
    private async Task AdditionalInfoTypeAsync()
    {
        if (await AdditionalInfoTypeRepository.CountAsync() == 0)
        {
            // Only Mobile gets a pattern: exactly eleven ASCII digits, so "01234567890" passes
            // while ten digits, a leading plus or spaces fail. Every other type gets a null
            // pattern, and all seven obligatoriness flags start as None.
            var additionalInfoTypes = new string[] { "Mobile", "SocialNumber", "Email", "Address1", "Address2", "Tel1", "Tel2" };
            var additionalInfoList = new List<CreateAdditionalInfoTypeArgs>();
            foreach (var additionalInfoType in additionalInfoTypes)
            {
                var additionalInfo = new CreateAdditionalInfoTypeArgs
                {
                    Id = GuidGenerator.Create(),
                    Name = additionalInfoType,
                    ValidationRegex = additionalInfoType == "Mobile" ? "^[0-9]{11}$" : null,
                    UserObligatoriness = ObligatorinessEnum.None,
                    PatientObligatoriness = ObligatorinessEnum.None,
                    DoctorObligatoriness = ObligatorinessEnum.None,
                    PhlebotomistObligatoriness = ObligatorinessEnum.None,
                    BranchObligatoriness = ObligatorinessEnum.None,
                    RegistrationObligatoriness = ObligatorinessEnum.None,
                    InsuranceProviderObligatoriness = ObligatorinessEnum.None
                };

                // Rows are inserted one InsertAsync call per type inside the loop, not collected
                // into a batch.
                await AdditionalInfoTypeRepository.InsertAsync(AdditionalInfoTypeEntity.Create(additionalInfo));
            }
        }
    }

    // Finds or creates the category by its exact name, so renaming that row makes the next run
    // create another one. Both branches leave the Id and name in the properties that ProviderAsync
    // copies.
    private async Task ProviderCategoryAsync()
    {

        if (!await ProviderCategoryRepository.AnyAsync(x => x.Name.Equals("System Default Category")))
        {
            var providerCategory = await ProviderCategoryRepository.InsertAsync(ProviderCategoryEntity.Create(GuidGenerator.Create(),"System Default Category"));

            ProviderCategoryId = providerCategory.Id;
            ProviderCategoryName = providerCategory.Name;
        }
        else
        {
            // Reached only after AnyAsync found a row with this name, which is the row this call
            // is expected to return.
            var providerCategory = await ProviderCategoryRepository.FirstOrDefaultAsync(x => x.Name.Equals("System Default Category"));

            ProviderCategoryId = providerCategory.Id;
            ProviderCategoryName = providerCategory.Name;
        }
    }

    private async Task MainPriceListAsync()
    {
        // The price list is only inserted when no list named "System Default" exists; otherwise the
        // existing one is loaded. Either way its Id, name and code are kept for the coverage plan.
        if (!await MainPriceListRepository.AnyAsync(x => x.Name.Equals("System Default")))
        {
            // Next(1, 1000) returns 1 to 999, and D3 pads to three digits, so 7 becomes "Def007"
            // and 512 becomes "Def512". The same randomNumber formats both the stored Code and
            // MainPriceListCode, so the property matches the saved row.
            Random random = new Random();
            int randomNumber = random.Next(1, 1000);
            // Only the Id is read back from the inserted entity. The name and code properties are
            // set from the same literal and formatted number.
            MainPriceListId = (await MainPriceListRepository.InsertAsync(MainPriceListEntity.Create(new CreateMainPriceListArgs(){
                Id = GuidGenerator.Create(),
                Name = "System Default",
                Code = $"Def{randomNumber:D3}",
                ActiveStatus = true
            }))).Id;
            MainPriceListName = "System Default";
            MainPriceListCode = $"Def{randomNumber:D3}";
        }
        else
        {
            // An existing list keeps its stored code. No new random code is drawn on later runs.
            var mainPriceList = await MainPriceListRepository.FirstOrDefaultAsync(x => x.Name.Equals("System Default"));

            MainPriceListId = mainPriceList.Id;
            MainPriceListName = mainPriceList.Name;
            MainPriceListCode = mainPriceList.Code;
        }
    }

    // Matched by exact name like the price list. The insert copies the location and category
    // properties, so it depends on RegionAsync and ProviderCategoryAsync having run earlier in
    // this call.
    private async Task ProviderAsync()
    {
        if (!await ProviderRepository.AnyAsync(x => x.Name.Equals("System Default")))
        {

            // The contract starts at seeding time on the local clock and expires one calendar year
            // later through AddYears(1). All service and coverage limits start at 1.
            var provider = await ProviderRepository.InsertAsync(InsuranceProviderEntity.Create(new CreateInsuranceProviderArgs()
            {
                Id = GuidGenerator.Create(),
                Name = "System Default",
                Code = "I0001",
                IsActive = true,
                CountryId = CountryId,
                CountryName = CountryName,
                StateId = StateId,
                StateName = StateName,
                CityId = CityId,
                CityName = CityName,
                RegionId = RegionId,
                RegionName = RegionName,
                PhoneNumber = "01000000000",
                AddressLine = "Cairo, Egypt",
                PaymentType = PaymentTypeEnum.Credit,
                AutoRenewal = true,
                NotificationSkipped = true,
                ContractStartDate = DateTime.Now,
                ContractExpireDate = DateTime.Now.AddYears(1),
                ProviderCategoryId = ProviderCategoryId,
                ProviderCategoryName = ProviderCategoryName,
                LinkedRequirementsFormOverriden = false,
                MaximumServicesNumber = 1,
                PortalLoginAccess = false,
                VisitMinimumPaidPercentage = 1,
                MaximumCoverageLimitPerRequest = 1,
                MaximumRequestLimitPerPatient = 1,
                MaximumCoverageLimitPatientPerMonth = 1,
                MaximumCoverageLimitPatientPerYear = 1,
            }));

            // The Id, name and code come from the saved entity and later form the coverage plan's
            // Provider value object.
            ProviderId = provider.Id;
            ProviderName = provider.Name;
            ProviderCode = provider.Code;
        }
        else
        {
            // Reached only when a provider with this name exists, and it loads the stored code
            // rather than assuming "I0001".
            var provider = await ProviderRepository.FirstOrDefaultAsync(x => x.Name.Equals("System Default"));

            ProviderId = provider.Id;
            ProviderName = provider.Name;
            ProviderCode = provider.Code;
        }

    }

    // Last step. It reads the store only for the name check and builds the plan from properties
    // filled earlier. Nothing is stored afterward because no later step uses the plan.
    private async Task CoveragePlanAsync()
    {
        if (!await CoveragePlanRepository.AnyAsync(x => x.Name.Equals("System Default")))
        {
            // Draws its own random number, independent of the price list's, so the two codes
            // differ unless both draws match. For example, the plan could get Def038 while the
            // list has Def512.
            Random random = new Random();
            int randomNumber = random.Next(1, 1000);

            // The parent entry is the main price list captured earlier, with 0 coverage and 0
            // discount percentage. Provider and currency are passed as (Id, name, code) triples
            // taken from the properties.
            await CoveragePlanRepository.InsertAsync(
            CoveragePlanEntity.Create(new CreateCoveragePlanArgs(){
                Id = GuidGenerator.Create(),
                Name = "System Default",
                Code = $"Def{randomNumber:D3}",
                IsDefault = true,
                Provider = new CreateUpdateCoveragePlanEntityValueObjectArgs(ProviderId, ProviderName, ProviderCode),
                Active = true,
                NotificationSkipped = true,
                Currency = new CreateUpdateCoveragePlanEntityValueObjectArgs(CurrencyId, CurrencyName, CurrencyCode),
                ParentCoveragePlan = new CreateCoveragePlanPriceListValueObjectArgs(){
                    PriceListId = MainPriceListId,
                    PriceListName = MainPriceListName,
                    PriceListCode = MainPriceListCode,
                    CoveragePercentage = 0,
                    DiscountPercentage = 0
                },
                MaximumServicesNumber = 1,
                MaximumCoverageLimitPerRequest = 1,
                MaximumRequestLimitPerPatient = 1,
                MaximumCoverageLimitPatientPerMonth = 1,
                MaximumCoverageLimitPatientPerYear = 1,
                LinkedRequirementsFormOverriden = false,
                LockSynchronization = false,
            })
            );
        }

    }
    // When any country exists, FirstOrDefaultAsync takes whichever row comes first, with no name
    // filter or ordering, so it need not be the row this step would insert.
    private async Task CountryAsync()
    {
        if (await CountryRepository.CountAsync() == 0)
        {
            // Egypt
            var couuntry = await CountryRepository.InsertAsync(
                CountryEntity.Create(GuidGenerator.Create(), "Egypt")
            );

            CountryId = couuntry.Id;
            CountryName = couuntry.CountryName;
        }
        else
        {
            var country = await CountryRepository.FirstOrDefaultAsync();

            CountryId = country.Id;
            CountryName = country.CountryName;
        }
    }

    // Three outcomes. An empty table gets the default state under the captured country. Otherwise
    // the first state linked to CountryId is reused. If states exist but none belongs to that
    // country, the default state is inserted for it.
    private async Task StateAsync()
    {
        if (await StateRepository.CountAsync() == 0)
        {
            // Cairo
            var state = await StateRepository.InsertAsync(
                StateEntity.Create(GuidGenerator.Create(), "Cairo", CountryId, CountryName)
            );

            StateId = state.Id;
            StateName = state.StateName;
        }
        else
        {
            // Matches on the nested Country.CountryId, so a state of some other country is never
            // picked here.
            var state = await StateRepository.FirstOrDefaultAsync(x => x.Country.CountryId == CountryId);

            if (state == null)
            {
                state = await StateRepository.InsertAsync(
                    StateEntity.Create(GuidGenerator.Create(), "Cairo", CountryId, CountryName)
                );

            }

            StateId = state.Id;
            StateName = state.StateName;
        }
    }

    // Same three outcomes as StateAsync, one level down. The new city also copies the country Id
    // and name, so CountryAsync must have run as well.
    private async Task CityAsync()
    {
        if (await CityRepository.CountAsync() == 0)
        {
            // Cairo
            var city = await CityRepository.InsertAsync(
                CityEntity.Create(GuidGenerator.Create(), "Cairo", StateId, StateName, CountryId, CountryName)
            );

            CityId = city.Id;
            CityName = city.CityName;
        }
        else
        {
            // Matches on the nested State.StateId set by StateAsync, so the city always belongs to
            // the chosen state.
            var city = await CityRepository.FirstOrDefaultAsync(x => x.State.StateId == StateId);

            if (city == null)
            {
                city = await CityRepository.InsertAsync(
                    CityEntity.Create(GuidGenerator.Create(), "Cairo", StateId, StateName, CountryId, CountryName)
                );
            }
            CityId = city.Id;
            CityName = city.CityName;
        }
    }

    // A new region copies the whole chain, city, state and country Ids and names, all from
    // properties set by the three earlier location steps.
    private async Task RegionAsync()
    {
        if (await RegionRepository.CountAsync() == 0)
        {
            // Cairo
            var region = await RegionRepository.InsertAsync(
                RegionEntity.Create(GuidGenerator.Create(), "Cairo", CityId, CityName, StateId, StateName, CountryId, CountryName)
            );

            RegionId = region.Id;
            RegionName = region.RegionName;
        }
        else
        {
            // Reuses an existing region matched on the chosen city's Id, and inserts the default
            // region when no match is found.
            var region = await RegionRepository.FirstOrDefaultAsync(x => x.City.CityId == CityId);

            if (region == null)
            {
                region = await RegionRepository.InsertAsync(
                    RegionEntity.Create(GuidGenerator.Create(), "Cairo", CityId, CityName, StateId, StateName, CountryId, CountryName)
                );

            }

            RegionId = region.Id;
            RegionName = region.RegionName;
        }
    }

    // An empty table gets a default currency named EGP with code "001" and exchange rate 1.
    private async Task CurrencyAsync()
    {
        if (await CurrencyRepository.CountAsync() == 0)
        {
            var currencyCreateArgs = new CreateCurrencyArgs{
                Id = GuidGenerator.Create(),
                Name = "EGP",
                IsActive = true,
                IsDefault = true,
                Code = "001",
                ExchangeRate = 1,
                Description = "Egyptian Pound"
            };

            var currency = await CurrencyRepository.InsertAsync(
                CurrencyEntity.Create(currencyCreateArgs)
            );

            CurrencyId = currency.Id;
            CurrencyName = currency.Name;
            CurrencyCode = currency.Code;
        }
        else
        {
            // The first currency row is used without filtering on IsDefault, so the coverage plan
            // may receive a currency that is not the default one.
            var currency = await CurrencyRepository.FirstOrDefaultAsync();

            CurrencyId = currency.Id;
            CurrencyName = currency.Name;
            CurrencyCode = currency.Code;
        }
    }
    // Merges every role name into the admin role's ChangesOnOtherRolePermissions extra property, a
    // comma-separated list. Existing entries keep their order and missing names are appended:
    // stored "admin,lab" with roles admin, lab and nurse becomes "admin,lab,nurse". A null or
    // whitespace value starts from an empty list, so every role, admin included, is added. Names
    // of roles that no longer exist stay in the list.
    private async Task ChangesOnOtherRolePermissionsSeed()
    {
        var systemRoles = await RoleRepository.GetListAsync();
        // Requires a role named exactly admin among all roles loaded above.
        var adminRole = systemRoles.Where(x => x.Name == "admin").FirstOrDefault();
        var assignedRoles = adminRole.GetProperty<string>("ChangesOnOtherRolePermissions");
        // Split does not trim or change case, so "admin, lab" yields " lab", which does not match
        // role lab. Role lab is then appended again as a separate entry.
        var changesOnOtherRolePermissions = !assignedRoles.IsNullOrWhiteSpace() ? assignedRoles.Split(',').ToList() : Enumerable.Empty<string>().ToList();
        var tobeAddedRoles = systemRoles.Where(role => !changesOnOtherRolePermissions.Contains(role.Name)).Select(role => role.Name).ToList();

        if (tobeAddedRoles.Any())
            changesOnOtherRolePermissions.AddRange(tobeAddedRoles);

        // The property is rewritten and the role updated on every run, even when no name was
        // appended.
        adminRole.SetProperty("ChangesOnOtherRolePermissions", changesOnOtherRolePermissions.JoinAsString(","), true);
        await RoleRepository.UpdateAsync(adminRole);
    }

}
