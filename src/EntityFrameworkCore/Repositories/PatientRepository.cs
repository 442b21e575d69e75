/*
 * Covers one patient's additional-info entries of a type, plus the address, nationality, identity
 * type or title of many patients. Each method loads tracked patients, changes them in memory and
 * saves through the context before it returns.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.PatientArgs;
using gardenor.lims.adminpanel.Patient;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

/// <summary>The bulk updates rewrite the names copied on every patient holding the given id.</summary>
public class PatientRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, PatientEntity, Guid>(dbContextProvider), IPatientRepository
{
    public async Task UpdatePatientAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        var patient = await GetAsync(id);
        // Other types pass through unchanged. Matching entries keep the patient id, type id and
        // value. ToList builds the list before the add method touches the collection.
        patient.AddPatientAdditionalInfoList(patient.AdditionalInfo.Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x
            : PatientAdditionalInfoValueObject.Create(x.PatientId, x.AdditionalInfoTypeId, args.AdditionalInfoTypeName,
                x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness)).ToList());
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>
    /// The whole address is rebuilt from args, not just its names.
    /// </summary>
    public async Task UpdatePatientAddressAsync(UpdatePatientAdressArgs args)
    {
        (await (await GetQueryableAsync()).Where(x => x.Address.RegionId == args.RegionId).ToListAsync())
            .ForEach(x => x.Address = PatientAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>
    /// Patients are matched by the copied nationality id and handed that same id back with the new
    /// name.
    /// </summary>
    public async Task UpdatePatientNationalityAsync(Guid nationalityId, string name)
    {
        (await (await GetQueryableAsync()).Where(x => x.Nationality.NationalityId == nationalityId).ToListAsync())
            .ForEach(x => x.UpdateNationality(nationalityId, name));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>
    /// Each patient's own identity value is carried over, so only the type id and name change.
    /// </summary>
    public async Task UpdatePatientIdentityTypeAsync(Guid identityTypeId, string identityTypeName)
    {
        (await (await GetQueryableAsync()).Where(x => x.IdentityType.IdentityTypeId == identityTypeId).ToListAsync())
            .ForEach(x => x.UpdateIdentityType(identityTypeId, identityTypeName, x.IdentityType.IdentityTypeValue));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>
    /// Titles follow the same pattern: patients are matched by the copied title id and get the new
    /// name.
    /// </summary>
    public async Task UpdatePatientTitleAsync(Guid titleId, string titleName)
    {
        (await (await GetQueryableAsync()).Where(x => x.Title.TitleId == titleId).ToListAsync())
            .ForEach(x => x.UpdateTitle(titleId, titleName));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
