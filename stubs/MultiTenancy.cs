// Stand-in for the ABP package Volo.Abp.MultiTenancy, which no registry serves: the current tenant
// flows with the async context and Change sets it for a block; the tenant store reads the tenants
// from the settings (the "Tenants" section of the configuration).
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.MultiTenancy;

public interface IMultiTenant
{
    Guid? TenantId { get; }
}

public class AbpMultiTenancyOptions
{
    public bool IsEnabled { get; set; }
}

public interface ICurrentTenant
{
    Guid? Id { get; }
    IDisposable Change(Guid? id, string name = null);
}

public class CurrentTenant : ICurrentTenant, ISingletonDependency
{
    private readonly AsyncLocal<Guid?> Current = new();

    public Guid? Id => Current.Value;

    public IDisposable Change(Guid? id, string name = null)
    {
        var parent = Current.Value;
        Current.Value = id;
        return new DisposeAction(() => Current.Value = parent);
    }
}

public class TenantConfiguration
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}

public interface ITenantStore
{
    Task<TenantConfiguration> FindAsync(Guid id);
}

public class AbpDefaultTenantStoreOptions
{
    public TenantConfiguration[] Tenants { get; set; } = [];
}

public class DefaultTenantStore(Microsoft.Extensions.Options.IOptionsMonitor<AbpDefaultTenantStoreOptions> options)
    : ITenantStore, ITransientDependency
{
    public Task<TenantConfiguration> FindAsync(Guid id)
        => Task.FromResult(options.CurrentValue.Tenants.FirstOrDefault(t => t.Id == id));
}
