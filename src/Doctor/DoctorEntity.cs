/*
 * Models a doctor as a multi-tenant, audited aggregate root. Its state is set once through the
 * Create factory and afterwards changed through its own methods or, since every setter is
 * internal, by code in the same assembly such as DoctorManager. Three private lists hold
 * specialties, glab users and additional info, and callers see them only as read-only collections,
 * so their contents change only through the matching methods. Create copies the arguments,
 * generates a password when none is given, and then derives Address from the region fields.
 */
using gardenor.lims.adminpanel.Args.DoctorArgs;
using gardenor.lims.adminpanel.Enums;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Volo.Abp.Auditing;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Guids;
using Volo.Abp.MultiTenancy;

namespace gardenor.lims.adminpanel.Doctor;

public class DoctorEntity : FullAuditedAggregateRoot<Guid>, IHasExtraProperties, IMultiTenant, IHasEntityVersion
{
    public Guid? TenantId { get; internal set; }
    public Guid? UserId { get; internal set; }
    public string? UserName { get; internal set; }
    public string Name { get; internal set; } = null!;
    public string? SurName { get; internal set; }
    public string? Email { get; internal set; }
    public string? Password { get; internal set; }
    public string Code { get; internal set; } = null!;
    public string? PhoneNumber { get; internal set; }
    public bool IsActive { get; internal set; }
    public Guid? SignatureImage { get; internal set; }
    public Guid? UserPhoto { get; internal set; }
    public bool LockoutEnabled { get; internal set; }
    public string MedicalLicenseNumber { get; internal set; } = null!;
    /// <summary>
    /// Returns the backing list itself typed as read-only, so it reflects later changes made by
    /// AddDoctorSpecialtiesList and RemoveDoctorSpecialties.
    /// </summary>
    public IReadOnlyCollection<DoctorSpecialtyValueObject> Specialties => specialties;
    public string? AddressLine { get; internal set; }
    public DoctorAddressValueObject? Address { get; internal set; }
    public DateTime? LastLoginDate { get; internal set; }
    public FinancialDisclosureTypeEnum FinancialDisclosureType { get; internal set; }
    public decimal? FinancialDisclosureValue { get; internal set; }
    public decimal? PatientDiscount { get; internal set; }
    public IReadOnlyCollection<DoctorGlabUserValueObject> GlabUsers => glabUsers;
    public IReadOnlyCollection<DoctorAdditionalInfoValueObject> AdditionalInfo => additionalInfo;
    public string? Note { get; internal set; }
    public int EntityVersion { get; internal set; }

    /// <summary>
    /// The three list references are readonly, so the lists are mutated in place and never swapped
    /// for new instances.
    /// </summary>
    private readonly List<DoctorSpecialtyValueObject> specialties = new();
    private readonly List<DoctorGlabUserValueObject> glabUsers = new();
    private readonly List<DoctorAdditionalInfoValueObject> additionalInfo = new();

    /// <summary>
    /// Both constructors are private, leaving Create as the only way for outside code to build a
    /// doctor; the Guid overload passes the id to the base aggregate root.
    /// </summary>
    private DoctorEntity()
    {
    }
    private DoctorEntity(Guid id) : base(id)
    {
    }

    public static DoctorEntity Create(CreateDoctorArgs args)
    {
        // A blank or whitespace password is replaced by RandomString(6), which yields seven
        // characters ending in an asterisk. The address is set after construction because it
        // depends on several region arguments together.
        var doctor = new DoctorEntity(args.Id)
        {
            UserId = args.UserId,
            Code = args.Code,
            UserName = args.UserName,
            Name = args.Name,
            SurName = args.SurName,
            Email = args.Email,
            Password = string.IsNullOrWhiteSpace(args.Password) ? RandomString(6) : args.Password,
            PhoneNumber = args.PhoneNumber,
            IsActive = args.IsActive,
            SignatureImage = args.SignatureImage,
            UserPhoto = args.UserPhoto,
            LockoutEnabled = args.LockoutEnabled,
            MedicalLicenseNumber = args.MedicalLicenseNumber,
            AddressLine = args.AddressLine,
            FinancialDisclosureType = args.FinancialDisclosureType,
            FinancialDisclosureValue = args.FinancialDisclosureValue,
            PatientDiscount = args.PatientDiscount,
            Note = args.Note,
        };

        doctor.AddOrUpdateAdress(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName);

        return doctor;
    }

    /// <summary>
    /// Appends without any duplicate check, unlike the list method below which replaces everything.
    /// </summary>
    public void AddDoctorAdditionalInfo(DoctorAdditionalInfoValueObject doctorAdditionalInfoValueObject)
    {
        additionalInfo.Add(doctorAdditionalInfoValueObject);
    }

    public void RemoveDoctorAdditionalInfo()
    {
        additionalInfo.Clear();
    }

    /// <summary>
    /// Clears first and then adds, so passing an empty collection leaves no additional info; the
    /// specialty and glab user list methods behave the same way.
    /// </summary>
    public void AddDoctorAdditionalInfoList(IReadOnlyCollection<DoctorAdditionalInfoValueObject> doctorAdditionalInfoList)
    {
        additionalInfo.Clear();
        additionalInfo.AddRange(doctorAdditionalInfoList);
    }

    public void RemoveDoctorSpecialties()
    {
        specialties.Clear();
    }

    public void AddDoctorSpecialtiesList(IReadOnlyCollection<DoctorSpecialtyValueObject> doctorSpecialtiesList)
    {
        specialties.Clear();
        specialties.AddRange(doctorSpecialtiesList);
    }

    public void RemoveDoctorGlabUsers()
    {
        glabUsers.Clear();
    }

    public void AddDoctorGlabUsersList(IReadOnlyCollection<DoctorGlabUserValueObject> doctorGlabUsersList)
    {
        glabUsers.Clear();
        glabUsers.AddRange(doctorGlabUsersList);
    }

    internal void UpdateLastLoginDate(DateTime lastLoginDate)
    {
        LastLoginDate = lastLoginDate;
    }

    internal void AddOrUpdateAdress(Guid? regionId, string? regionName, string? cityName, string? stateName, string? countryName)
    {
        // Clearing first means a call without a usable region removes any previous address rather
        // than keeping it; for example, regionId set but regionName "  " leaves Address null.
        Address = null;
        if (regionId is not null && !string.IsNullOrWhiteSpace(regionName))
        {
            // Missing city, state or country names become empty strings, so the value object never
            // receives null for them.
            Address = DoctorAddressValueObject.Create(regionId.Value, regionName ?? string.Empty, cityName ?? string.Empty, stateName ?? string.Empty, countryName ?? string.Empty);
        }
    }

    /// <summary>
    /// Builds a password-like string. Position 0 is a lowercase letter, position 1 an uppercase
    /// letter and position 2 a digit, and every later position draws from all 62 characters, each
    /// pick made with the cryptographic RandomNumberGenerator. With length 6 that gives six random
    /// characters plus the "*" appended at the end. A length below 3 would index past the array.
    /// </summary>
    private static string RandomString(int length)
    {
        const string lower = "abcdefghijklmnopqrstuvwxyz";
        const string upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        const string digits = "0123456789";

        var result = new char[length];
        result[0] = lower[RandomNumberGenerator.GetInt32(lower.Length)];
        result[1] = upper[RandomNumberGenerator.GetInt32(upper.Length)];
        result[2] = digits[RandomNumberGenerator.GetInt32(digits.Length)];
        for (int index = 3; index < length; ++index)
            result[index] = (lower + upper + digits)[RandomNumberGenerator.GetInt32((lower + upper + digits).Length)];
        return new string(result) + "*";
    }
}
