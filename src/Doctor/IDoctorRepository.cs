/*
 * Persistence contract for doctors on the ABP generic repository. It adds an update of a doctor's
 * additional info by id and an address update driven by an args object.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.DoctorArgs;
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.Doctor;

public interface IDoctorRepository : IRepository<DoctorEntity, Guid>
{
    public Task UpdateDoctorAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);

    public Task UpdateDoctorAddressAsync(UpdateDoctorAddressArgs args);
}
