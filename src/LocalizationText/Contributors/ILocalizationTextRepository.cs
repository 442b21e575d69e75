/*
 * Repository for localization text entities with Guid keys, adding a method that returns all of
 * them as a materialized list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace gardenor.lims.adminpanel.LocalizationText.Contributors;

public interface ILocalizationTextRepository : IRepository<LocalizationTextEntity, Guid>
{
    Task<List<LocalizationTextEntity>> GetAllAsync();
}
