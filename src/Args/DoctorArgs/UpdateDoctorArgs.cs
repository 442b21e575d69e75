/*
 * Carries a doctor's new data: login fields, names and contact, active and lockout flags, image
 * ids, licence number, address with region names, financial disclosure, patient discount and a
 * note.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.DoctorArgs;

/// <summary>A region id with a region name sets the address; without them the address is cleared.</summary>
public class UpdateDoctorArgs
{
    public string UserName { get; set; }
    public string Name { get; set; }
    public string SurName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string Code { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// SignatureImage and UserPhoto are Guids, so they refer to stored images by id rather than
    /// holding image data.
    /// </summary>
    public Guid? SignatureImage { get; set; }
    public Guid? UserPhoto { get; set; }
    public bool LockoutEnabled { get; set; }
    public string MedicalLicenseNumber { get; set; }
    public string AddressLine { get; set; }
    public Guid? RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
    public FinancialDisclosureTypeEnum FinancialDisclosureType { get; set; }
    /// <summary>
    /// Nullable, so a disclosure type can arrive without a value.
    /// </summary>
    public decimal? FinancialDisclosureValue { get; set; }
    public decimal? PatientDiscount { get; set; }
    public string Note { get; set; }
}
