namespace gardenor.lims.adminpanel.Args.InsuranceProvider;

/// <summary>
/// The update's fields, with the ids a new provider takes.
/// </summary>
public class CreateInsuranceProviderArgs : UpdateInsuranceProviderArgs
{
    public Guid Id { get; set; }
    public Guid? UserId { get; set; }
    public Guid CountryId { get; set; }
    public Guid StateId { get; set; }
    public Guid CityId { get; set; }
    public bool LinkedRequirementsFormOverriden { get; set; }
}
