/*
 * Serves localized strings stored in the database. Initialize must run first to resolve the
 * repository. The first lookup or fill then loads every text row once, groups the rows by culture
 * and key, and caches them in memory, and later calls read only that cache. Nothing here rebuilds
 * the cache afterwards.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Localization;


namespace gardenor.lims.adminpanel.LocalizationText.Contributors;

public class DbLocalizationResourceContributor : ILocalizationResourceContributor
{
    public bool IsDynamic => true;

    private Dictionary<string, Dictionary<string, LocalizedString>> _dictionaries;

    private ILocalizationTextRepository _repo = null;
    private List<LocalizationTextEntity> _loadedDatabaseLocalizationEntities = new List<LocalizationTextEntity>();
    /// <summary>
    /// The lock is static, so all instances share it and their loads run one at a time.
    /// </summary>
    private static readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

    public void Initialize(LocalizationResourceInitializationContext context)
    {
        _repo = context.ServiceProvider.GetRequiredService<ILocalizationTextRepository>();
    }

    public LocalizedString GetOrNull(string cultureName, string name)
    {
        // Blocks the calling thread on the async load. The dictionary passed in is thrown away,
        // since the call is made only to build the cache.
        if (_dictionaries == null)
            Task.Run(() => FillAsync(cultureName, new Dictionary<string, LocalizedString>())).GetAwaiter().GetResult();

        return _dictionaries?.GetValueOrDefault(cultureName)
            ?.GetValueOrDefault(name);
    }

    public async Task FillAsync(
        string cultureName,
        Dictionary<string, LocalizedString> dictionary)
    {
        if (_dictionaries == null)
        {
            await _lock.WaitAsync();
            try
            {
                // Checked again after taking the lock, so a caller that waited does not rebuild a
                // cache another caller has just built.
                if (_dictionaries == null)
                {
                    if (!_loadedDatabaseLocalizationEntities.Any())
                        _loadedDatabaseLocalizationEntities = await _repo.GetAllAsync();

                    // ToDictionary throws if one culture has two rows with the same key; the lock
                    // is still released and the cache stays null.
                    _dictionaries = _loadedDatabaseLocalizationEntities
                        .GroupBy(x => x.CultureName)
                        .ToDictionary(cultureGroup => cultureGroup.Key,
                            cultureGroup => cultureGroup.ToDictionary(
                                text => text.Key,
                                text => new LocalizedString(text.Key, text.Value)
                            ));
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        // Entries already in the caller's dictionary are overwritten; an unknown culture leaves
        // the dictionary unchanged.
        if (_dictionaries.TryGetValue(cultureName, out var cultureDict))
        {
            foreach (var item in cultureDict)
            {
                dictionary[item.Key] = item.Value;
            }
        }
    }

    public Task<IEnumerable<string>> GetSupportedCulturesAsync()
    {
        // Returns no cultures until the cache has been built.
        var result = _dictionaries?.Keys;
        return Task.FromResult(result ?? Enumerable.Empty<string>());
    }

    public void Fill(string cultureName, Dictionary<string, LocalizedString> dictionary)
    {
        throw new NotSupportedException();
    }
}
