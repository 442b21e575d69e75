// Stand-in for the ABP package Volo.Abp.Localization, which no registry serves. A resource reads
// its texts from the JSON files embedded under its virtual path ({"culture": "en", "texts": {...}})
// and from the contributors added to it; IStringLocalizer<TResource> looks a key up in the current
// UI culture, then its parent culture, then the resource's default culture.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;

namespace Volo.Abp.Localization;

public class AbpLocalizationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.Replace(ServiceDescriptor.Singleton<IStringLocalizerFactory, AbpStringLocalizerFactory>());
        context.Services.TryAddTransient(typeof(IStringLocalizer<>), typeof(StringLocalizer<>));
    }
}

public class AbpLocalizationOptions
{
    public LocalizationResourceDictionary Resources { get; } = new();
}

public class LocalizationResourceDictionary : Dictionary<Type, LocalizationResource>
{
    public LocalizationResource Add<TResource>(string defaultCultureName = null)
    {
        var resource = new LocalizationResource(typeof(TResource), defaultCultureName);
        this[typeof(TResource)] = resource;
        return resource;
    }

    public LocalizationResource Get<TResource>() => this[typeof(TResource)];
}

public class LocalizationResource(Type resourceType, string defaultCultureName)
{
    public Type ResourceType { get; } = resourceType;
    public string DefaultCultureName { get; set; } = defaultCultureName;
    public List<ILocalizationResourceContributor> Contributors { get; } = new();

    public LocalizationResource AddVirtualJson(string virtualPath)
    {
        Contributors.Add(new JsonEmbeddedFileLocalizationResourceContributor(ResourceType.Assembly, virtualPath));
        return this;
    }
}

public class LocalizationResourceInitializationContext(IServiceProvider serviceProvider)
{
    public IServiceProvider ServiceProvider { get; } = serviceProvider;
}

public interface ILocalizationResourceContributor
{
    bool IsDynamic { get; }
    void Initialize(LocalizationResourceInitializationContext context);
    LocalizedString GetOrNull(string cultureName, string name);
    void Fill(string cultureName, Dictionary<string, LocalizedString> dictionary);
    Task FillAsync(string cultureName, Dictionary<string, LocalizedString> dictionary);
    Task<IEnumerable<string>> GetSupportedCulturesAsync();
}

/// <summary>Reads the JSON files embedded in an assembly under a virtual path, one file a culture.</summary>
public class JsonEmbeddedFileLocalizationResourceContributor(Assembly assembly, string virtualPath) : ILocalizationResourceContributor
{
    private Dictionary<string, Dictionary<string, LocalizedString>> Cultures;

    public bool IsDynamic => false;

    public void Initialize(LocalizationResourceInitializationContext context)
    {
        var prefix = "." + virtualPath.Trim('/').Replace('/', '.') + ".";
        Cultures = new();
        foreach (var name in assembly.GetManifestResourceNames().Where(n => n.Contains(prefix) && n.EndsWith(".json")))
        {
            using var stream = assembly.GetManifestResourceStream(name);
            using var document = JsonDocument.Parse(stream!);
            var culture = document.RootElement.GetProperty("culture").GetString()!;
            Cultures[culture] = document.RootElement.GetProperty("texts").EnumerateObject()
                .ToDictionary(p => p.Name, p => new LocalizedString(p.Name, p.Value.GetString()!));
        }
    }

    public LocalizedString GetOrNull(string cultureName, string name)
        => Cultures.GetValueOrDefault(cultureName)?.GetValueOrDefault(name);

    public void Fill(string cultureName, Dictionary<string, LocalizedString> dictionary)
    {
        foreach (var text in Cultures.GetValueOrDefault(cultureName) ?? [])
        {
            dictionary[text.Key] = text.Value;
        }
    }

    public Task FillAsync(string cultureName, Dictionary<string, LocalizedString> dictionary)
    {
        Fill(cultureName, dictionary);
        return Task.CompletedTask;
    }

    public Task<IEnumerable<string>> GetSupportedCulturesAsync() => Task.FromResult<IEnumerable<string>>(Cultures.Keys);
}

public class AbpStringLocalizerFactory(IOptions<AbpLocalizationOptions> options, IServiceProvider serviceProvider) : IStringLocalizerFactory
{
    private readonly ConcurrentDictionary<Type, IStringLocalizer> Localizers = new();

    public IStringLocalizer Create(Type resourceSource)
        => Localizers.GetOrAdd(resourceSource, type =>
        {
            // An unregistered resource type throws here. ABP's factory passes such types on to the
            // inner ASP.NET Core localizer factory.
            var resource = options.Value.Resources.GetValueOrDefault(type)
                ?? throw new AbpException($"No localization resource is registered for {type.FullName}.");
            foreach (var contributor in resource.Contributors)
            {
                contributor.Initialize(new LocalizationResourceInitializationContext(serviceProvider));
            }
            return new AbpStringLocalizer(resource);
        });

    /// <summary>
    /// Any base-name request throws in this stub. ABP passes base name and location on to the inner
    /// factory.
    /// </summary>
    public IStringLocalizer Create(string baseName, string location)
        => throw new NotSupportedException("Only resource types registered in AbpLocalizationOptions are served.");
}

/// <summary>Later contributors override earlier ones; dynamic contributors are asked on each look-up.</summary>
public class AbpStringLocalizer(LocalizationResource resource) : IStringLocalizer
{
    public LocalizedString this[string name]
    {
        get
        {
            var value = Find(name);
            return value == null
                ? new LocalizedString(name, name, resourceNotFound: true)
                : new LocalizedString(name, value.Value);
        }
    }

    public LocalizedString this[string name, params object[] arguments]
    {
        get
        {
            var text = this[name];
            return new LocalizedString(name, string.Format(CultureInfo.CurrentCulture, text.Value, arguments), text.ResourceNotFound);
        }
    }

    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
        => Texts(resource.DefaultCultureName)
            .Concat(includeParentCultures ? Texts(CultureInfo.CurrentUICulture.Parent.Name) : [])
            .Concat(Texts(CultureInfo.CurrentUICulture.Name))
            .GroupBy(t => t.Key).Select(g => g.Last().Value);

    private LocalizedString Find(string name)
    {
        var culture = CultureInfo.CurrentUICulture;
        foreach (var cultureName in new[] { culture.Name, culture.Parent.Name, resource.DefaultCultureName }.Where(n => !string.IsNullOrEmpty(n)))
        {
            if (Texts(cultureName).TryGetValue(name, out var value))
            {
                return value;
            }
        }
        return null;
    }

    private Dictionary<string, LocalizedString> Texts(string cultureName)
    {
        var texts = new Dictionary<string, LocalizedString>();
        if (string.IsNullOrEmpty(cultureName))
        {
            return texts;
        }
        foreach (var contributor in resource.Contributors)
        {
            if (contributor.IsDynamic)
            {
                Task.Run(() => contributor.FillAsync(cultureName, texts)).GetAwaiter().GetResult();
            }
            else
            {
                contributor.Fill(cultureName, texts);
            }
        }
        return texts;
    }
}
