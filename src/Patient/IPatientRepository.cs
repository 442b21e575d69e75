/*
 * Repository contract for patient entities that adds targeted updates to ABP's generic Guid-keyed
 * repository. Additional info is updated by patient id and the address from an argument object.
 * Nationality, identity type and title names are updated by the id of that lookup value.
 */
using gardenor.lims.adminpanel.Args.AdditionalInfo;
using gardenor.lims.adminpanel.Args.PatientArgs;
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.Patient
{
    public interface IPatientRepository : IRepository<PatientEntity, Guid>
    {
        Task UpdatePatientAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);
        Task UpdatePatientAddressAsync(UpdatePatientAdressArgs args);
        Task UpdatePatientNationalityAsync(Guid nationalityId, string name);
        Task UpdatePatientIdentityTypeAsync(Guid identityTypeId, string identityTypeName);
        Task UpdatePatientTitleAsync(Guid titleId, string titleName);
    }
}
