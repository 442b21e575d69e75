/*
 * Declares the patient location domain service, which ABP registers as transient.
 * CreateFilteredQuery and UpdateAsync take an optional name that defaults to null. GetAsync,
 * CreateAsync and UpdateAsync return FluentResults Result wrappers, while GetQueryableAsync and
 * DeleteAsync do not.
 */
using FluentResults;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.PatientLocation
{
    public interface IPatientLocationManager : IDomainService, ITransientDependency
    {
        Task<Result<PatientLocationEntity>> GetAsync(Guid id);
        Task<IQueryable<PatientLocationEntity>> GetQueryableAsync();
        Task<Result<IQueryable<PatientLocationEntity>>> CreateFilteredQuery(string name = null);
        Task<Result<PatientLocationEntity>> CreateAsync(PatientLocationEntity entity);
        Task<Result<PatientLocationEntity>> UpdateAsync(PatientLocationEntity entity, string name = null);
        Task DeleteAsync(Guid id);
    }
}
