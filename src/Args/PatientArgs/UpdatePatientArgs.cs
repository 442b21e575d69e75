/*
 * Carries a patient's new data: login fields, code, three-part name, phone, active and lockout
 * flags, image ids, birth date, gender, blood group, height, weight, address with region names,
 * and identity type, nationality and title, each given as an id with a name.
 */
using gardenor.lims.adminpanel.Enums;

namespace gardenor.lims.adminpanel.Args.PatientArgs;

/// <summary>
/// Address, identity type, nationality and title are set from their ids; a missing id clears them.
/// </summary>
public class UpdatePatientArgs
{
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string Code { get; set; }
    public string GivenName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsActive { get; set; }
    public Guid? SignatureImage { get; set; }
    public Guid? UserPhoto { get; set; }
    public bool LockoutEnabled { get; set; }
    /// <summary>
    /// Birth date, gender, blood group, height and weight are nullable and can be left unset.
    /// </summary>
    public DateTime? DateOfBirth { get; set; }
    public GenderEnum? Gender { get; set; }
    public BloodGroupEnum? BloodGroup { get; set; }
    /// <summary>
    /// Height and weight are decimals, and no unit is fixed here.
    /// </summary>
    public decimal? Height { get; set; }
    public decimal? Weight { get; set; }
    public string AddressLine { get; set; }
    public Guid? RegionId { get; set; }
    public string RegionName { get; set; }
    public string CityName { get; set; }
    public string StateName { get; set; }
    public string CountryName { get; set; }
    public Guid? IdentityTypeId { get; set; }
    public string IdentityTypeName { get; set; }
    public string IdentityTypeValue { get; set; }
    public Guid? NationalityId { get; set; }
    public string NationalityName { get; set; }
    public Guid? TitleId { get; set; }
    public string TitleName { get; set; }
}
