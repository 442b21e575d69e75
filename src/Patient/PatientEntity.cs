/*
 * Patient aggregate of one tenant, holding account fields, personal and physical data, and
 * snapshots of the chosen address, identity type, nationality and title as value objects. Create
 * copies the arguments into a new instance and then builds each snapshot through the internal
 * Update methods, which turn a missing id into a null snapshot. Additional-info entries live in a
 * private list exposed read-only and are either cleared or replaced as a whole. Setters and
 * updaters are internal, so changes are made from within this assembly.
 */
using gardenor.lims.adminpanel.Args.PatientArgs;
using gardenor.lims.adminpanel.Enums;
using System;
using System.Collections.Generic;

namespace gardenor.lims.adminpanel.Patient;

public class PatientEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public Guid? UserId { get; internal set; }
    public string? UserName { get; internal set; }
    public string? Email { get; internal set; }
    public string? Password { get; internal set; }
    /// <summary>
    /// Declared non-nullable, but null! only suppresses the nullable warning; the value comes from
    /// Create.
    /// </summary>
    public string Code { get; internal set; } = null!;
    public string? GivenName { get; internal set; }
    public string? MiddleName { get; internal set; }
    public string? LastName { get; internal set; }
    public string? PhoneNumber { get; internal set; }
    public bool IsActive { get; internal set; }
    public Guid? SignatureImage { get; internal set; }
    public Guid? UserPhoto { get; internal set; }
    public bool LockoutEnabled { get; internal set; }
    public DateTime? DateOfBirth { get; internal set; }
    public GenderEnum? Gender { get; internal set; }
    public BloodGroupEnum? BloodGroup { get; internal set; }
    public decimal? Height { get; internal set; }
    public decimal? Weight { get; internal set; }
    public string? AddressLine { get; internal set; }
    public PatientAddressValueObject? Address { get; internal set; }
    public PatientIdentityTypeValueObject? IdentityType { get; internal set; }
    public PatientNationalityValueObject? Nationality { get; internal set; }
    public PatientTitleValueObject? Title { get; internal set; }
    public DateTime? LastLoginDate { get; internal set; }
    /// <summary>
    /// Read-only view over the list below; entries change only through RemovePatientAdditionalInfo
    /// and AddPatientAdditionalInfoList.
    /// </summary>
    public IReadOnlyCollection<PatientAdditionalInfoValueObject> AdditionalInfo => additionalInfo;

    private readonly List<PatientAdditionalInfoValueObject> additionalInfo = new();

    private PatientEntity()
    {
    }
    /// <summary>
    /// Passes the id to the aggregate root base, which is how Create keys the patient with args.Id.
    /// </summary>
    private PatientEntity(Guid id) : base(id)
    {
    }

    /// <summary>
    /// TenantId is not assigned here, and LastLoginDate stays null until UpdateLastLoginDate is
    /// called.
    /// </summary>
    public static PatientEntity Create(CreatePatientArgs args)
    {
        var patient = new PatientEntity(args.Id)
        {
            UserId = args.UserId,
            UserName = args.UserName,
            Email = args.Email,
            Password = args.Password,
            Code = args.Code,
            GivenName = args.GivenName,
            MiddleName = args.MiddleName,
            LastName = args.LastName,
            PhoneNumber = args.PhoneNumber,
            IsActive = args.IsActive,
            SignatureImage = args.SignatureImage,
            UserPhoto = args.UserPhoto,
            LockoutEnabled = args.LockoutEnabled,
            DateOfBirth = args.DateOfBirth,
            Gender = args.Gender,
            BloodGroup = args.BloodGroup,
            Height = args.Height,
            Weight = args.Weight,
            AddressLine = args.AddressLine,
        };

        // Snapshots are built after the initializer with the same rules as later edits. For
        // example, a RegionId with a blank RegionName leaves Address null.
        patient.UpdateAdress(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName);
        patient.UpdateIdentityType(args.IdentityTypeId, args.IdentityTypeName, args.IdentityTypeValue);
        patient.UpdateNationality(args.NationalityId, args.NationalityName);
        patient.UpdateTitle(args.TitleId, args.TitleName);

        return patient;
    }

    public void RemovePatientAdditionalInfo()
    {
        additionalInfo.Clear();
    }

    /// <summary>
    /// Replaces rather than appends, because the list is cleared first. An empty collection
    /// therefore acts like RemovePatientAdditionalInfo, and duplicates in the input are kept. With
    /// a null collection, AddRange throws after the list has already been cleared.
    /// </summary>
    public void AddPatientAdditionalInfoList(IReadOnlyCollection<PatientAdditionalInfoValueObject> patientAdditionalInfoList)
    {
        additionalInfo.Clear();
        additionalInfo.AddRange(patientAdditionalInfoList);
    }

    /// <summary>
    /// Overwrites with whatever time is passed; the new value is not compared with the previous
    /// one.
    /// </summary>
    internal void UpdateLastLoginDate(DateTime lastLoginDate)
    {
        LastLoginDate = lastLoginDate;
    }

    /// <summary>
    /// Address is reset before anything is checked, so a call whose region data does not qualify
    /// removes any earlier address rather than keeping it.
    /// </summary>
    internal void UpdateAdress(Guid? regionId, string? regionName, string? cityName, string? stateName, string? countryName)
    {
        Address = null;
        // Both are required: a null id, or a name that is null, empty or only spaces, leaves
        // Address null.
        if (regionId is not null && !string.IsNullOrWhiteSpace(regionName))
        {
            // Missing city, state or country names become empty strings. For example, regionId
            // set, regionName "North" and cityName null give an address whose city name is empty.
            Address = PatientAddressValueObject.Create(regionId.Value, regionName, cityName ?? string.Empty, stateName ?? string.Empty, countryName ?? string.Empty);
        }
    }

    /// <summary>
    /// Only the id decides. A null id clears the snapshot, while a given id builds one even when
    /// the name or value is null.
    /// </summary>
    internal void UpdateIdentityType(Guid? identityTypeId, string? identityTypeName, string? identityTypeValue)
    {
        IdentityType = identityTypeId is null ? null : PatientIdentityTypeValueObject.Create(identityTypeId.Value, identityTypeName, identityTypeValue);
    }

    /// <summary>
    /// Same rule as UpdateIdentityType: a null id clears Nationality, otherwise the name is copied
    /// as given, possibly null.
    /// </summary>
    internal void UpdateNationality(Guid? nationalityId, string? nationalityName)
    {
        Nationality = nationalityId is null ? null : PatientNationalityValueObject.Create(nationalityId.Value, nationalityName);
    }

    /// <summary>
    /// A null id clears Title; any other id builds a snapshot with the name as given.
    /// </summary>
    internal void UpdateTitle(Guid? titleId, string? titleName)
    {
        Title = titleId is null ? null : PatientTitleValueObject.Create(titleId.Value, titleName);
    }
}
