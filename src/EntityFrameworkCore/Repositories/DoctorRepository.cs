/*
 * Doctors are loaded tracked, changed in memory and saved at once through the context: one doctor
 * by additional-info type, or all doctors by region.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.DoctorArgs;
using gardenor.lims.adminpanel.Doctor;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace gardenor.lims.adminpanel.EntityFrameworkCore.Repositories;

public class DoctorRepository(IDbContextProvider<adminpanelDbContext> dbContextProvider)
    : EfCoreRepository<adminpanelDbContext, DoctorEntity, Guid>(dbContextProvider), IDoctorRepository
{
    /// <summary>Rewrites the type data of the doctor's entries of that additional-info type.</summary>
    public async Task UpdateDoctorAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args)
    {
        var doctor = await GetAsync(id);
        // Entries of other types pass through as they are. Matching entries keep the doctor id,
        // type id and stored value, and take the name, regex and obligatoriness from args. ToList
        // builds the list before the add method sees the collection.
        doctor.AddDoctorAdditionalInfoList(doctor.AdditionalInfo.Select(x => x.AdditionalInfoTypeId != args.AdditionalInfoTypeId ? x
            : DoctorAdditionalInfoValueObject.Create(x.DoctorId, x.AdditionalInfoTypeId, args.AdditionalInfoTypeName,
                x.AdditionalInfoValue, args.ValidationRegex, args.Obligatoriness)).ToList());
        await (await GetDbContextAsync()).SaveChangesAsync();
    }

    /// <summary>Rewrites the address names of every doctor in the region with this id.</summary>
    public async Task UpdateDoctorAddressAsync(UpdateDoctorAddressArgs args)
    {
        // When no doctor is in the region, the list is empty and the save writes nothing.
        var doctors = await (await GetQueryableAsync()).Where(x => x.Address.RegionId == args.RegionId).ToListAsync();
        doctors.ForEach(x => x.Address = DoctorAddressValueObject.Create(args.RegionId, args.RegionName, args.CityName, args.StateName, args.CountryName));
        await (await GetDbContextAsync()).SaveChangesAsync();
    }
}
