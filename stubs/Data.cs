// Stand-in for the ABP package Volo.Abp.Data, which no registry serves: extra properties and the
// data seeder that runs every IDataSeedContributor registered in the container.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Data;

public interface IHasExtraProperties
{
    ExtraPropertyDictionary ExtraProperties { get; }
}

public class ExtraPropertyDictionary : Dictionary<string, object>
{
}

public static class HasExtraPropertiesExtensions
{
    public static T GetProperty<T>(this IHasExtraProperties source, string name, T defaultValue = default)
    {
        if (!source.ExtraProperties.TryGetValue(name, out var value) || value == null)
        {
            return defaultValue;
        }
        if (value is T typed)
        {
            return typed;
        }
        if (value is System.Text.Json.JsonElement json)
        {
            return System.Text.Json.JsonSerializer.Deserialize<T>(json);
        }
        return (T)Convert.ChangeType(value, typeof(T));
    }

    public static TSource SetProperty<TSource>(this TSource source, string name, object value, bool validate = true)
        where TSource : IHasExtraProperties
    {
        source.ExtraProperties[name] = value;
        return source;
    }
}

public class DataSeedContext
{
    public Guid? TenantId { get; set; }

    public DataSeedContext(Guid? tenantId = null)
    {
        TenantId = tenantId;
    }
}

public interface IDataSeedContributor
{
    Task SeedAsync(DataSeedContext context);
}

public interface IDataSeeder
{
    Task SeedAsync(DataSeedContext context);
}

public class AbpDataSeedOptions
{
    /// <summary>Contributor types, collected from the container when the services are configured.</summary>
    public List<Type> Contributors { get; } = new();
}

/// <summary>Runs every contributor, each in a scope of its own, under the context's tenant.</summary>
public class DataSeeder(IServiceScopeFactory serviceScopeFactory, IOptions<AbpDataSeedOptions> options,
    MultiTenancy.ICurrentTenant currentTenant) : IDataSeeder, ITransientDependency
{
    public virtual async Task SeedAsync(DataSeedContext context)
    {
        using (currentTenant.Change(context.TenantId))
        {
            foreach (var contributorType in options.Value.Contributors)
            {
                using var scope = serviceScopeFactory.CreateScope();
                var contributor = (IDataSeedContributor)scope.ServiceProvider.GetRequiredService(contributorType);
                await contributor.SeedAsync(context);
            }
        }
    }
}
