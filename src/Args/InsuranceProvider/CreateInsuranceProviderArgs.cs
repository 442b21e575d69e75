using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

public class CreateInsuranceProviderArgs
{
    public Guid Id { get; set; }
    public Guid? UserId { get; set; }
    public string Name { get; set; }
    public string Code { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsActive { get; set; }
    public bool AutoRenewal { get; set; }
    public DateTime ContractStartDate { get; set; }
    public DateTime ContractExpireDate { get; set; }
    public PaymentTypeEnum PaymentType { get; set; }
    public string AddressLine { get; set; }
    public decimal VisitMinimumPaidPercentage { get; set; }
    public int MaximumServicesNumber { get; set; }
    public bool NotificationSkipped { get; set; }
    public bool PortalLoginAccess { get; set; }
    public string PortalLoginUserName { get; set; }
    public string PortalLoginPassword { get; set; }
    public int MaximumCoverageLimitPerRequest { get; set; }
    public int MaximumCoverageLimitPatientPerMonth { get; set; }
    public int MaximumCoverageLimitPatientPerYear { get; set; }
    public int MaximumRequestLimitPerPatient { get; set; }
    public Guid ProviderCategoryId { get; set; }
    public string ProviderCategoryName { get; set; }
    public Guid CountryId { get; set; }
    public string CountryName { get; set; }
    public Guid StateId { get; set; }
    public string StateName { get; set; }
    public Guid CityId { get; set; }
    public string CityName { get; set; }
    public Guid RegionId { get; set; }
    public string RegionName { get; set; }
    public bool LinkedRequirementsFormOverriden { get; set; }
    public LinkedRequirementsFormArgs LinkedRequirementsForm { get; set; }
}
