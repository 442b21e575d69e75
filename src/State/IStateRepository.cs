/*
 * Repository contract for states that adds a country update keyed by an id with a new name.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.State
{
    public interface IStateRepository : IRepository<StateEntity, Guid>
    {
        Task UpdateStateCountryAsync(Guid id, string name);
    }
}
