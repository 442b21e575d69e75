/*
 * Declares the state domain service, which ABP registers as transient. States are listed or
 * queried by country id, and the query takes an optional name filter. UpdateStatesCountryNameAsync
 * takes an id and a name and returns a Result that carries only success or failure. Unlike the
 * other managers shown, it has no GetQueryableAsync.
 */
using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace gardenor.lims.adminpanel.State
{
    public interface IStateManager : IDomainService, ITransientDependency
    {
        Task<Result<StateEntity>> GetAsync(Guid id);
        Task<Result<List<StateEntity>>> GetAllByCountryIdAsync(Guid id);
        Task<Result<IQueryable<StateEntity>>> GetQueryableByCountryIdAsync(Guid countryId, string stateName = null);
        Task<Result<StateEntity>> CreateAsync(StateEntity entity);
        Task<Result<StateEntity>> UpdateAsync(StateEntity entity, string stateName = null);
        Task<Result> UpdateStatesCountryNameAsync(Guid id, string name);
        Task DeleteAsync(Guid id);
    }
}
