/*
 * Builds a new ABP application around the EF Core module for each test and registers an event
 * recorder as an event handler. It initializes the application, migrates the schema, and then lets
 * tests read services, the recorded events, and a tenant and signed-in user set for a using block.
 * DisposeAsync shuts the application down after each test.
 */
using System.Security.Claims;
using gardenor.lims.adminpanel.Data;
using gardenor.lims.adminpanel.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EventBus;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Security.Claims;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

/// <summary>
/// Starts the module with its data layer, as the host does, on a database of its own for each test.
/// </summary>
public abstract class AdminpanelTestBase : IAsyncLifetime
{
    /// <summary>
    /// These ids are static, so they are created once and shared by every test in the run. The
    /// assertions compare against them.
    /// </summary>
    protected static readonly Guid TenantA = Guid.NewGuid();
    protected static readonly Guid TenantB = Guid.NewGuid();
    protected static readonly Guid UserId = Guid.NewGuid();

    protected IAbpApplicationWithInternalServiceProvider Application { get; private set; }

    public async Task InitializeAsync()
    {
        Application = await AbpApplicationFactory.CreateAsync<adminpanelEntityFrameworkCoreModule>(options =>
        {
            // The recorder is one singleton and is also listed as a handler type. The event bus
            // resolves the same instance in each scope, so Published sees events from every
            // handler call.
            options.Services.AddSingleton<EventRecorder>();
            options.Services.Configure<AbpEventHandlerOptions>(o => o.Handlers.Add(typeof(EventRecorder)));
            // Subclasses' registrations come after the recorder's, so they can replace it.
            ConfigureServices(options.Services);
        });
        await Application.InitializeAsync();
        // The schema is migrated only after InitializeAsync, once the module's services are ready;
        // tests then start on migrated tables.
        await GetRequiredService<IadminpanelDbSchemaMigrator>().MigrateAsync();
    }

    protected virtual void ConfigureServices(IServiceCollection services)
    {
    }

    public async Task DisposeAsync()
    {
        await Application.ShutdownAsync();
        Application.Dispose();
    }

    /// <summary>The events of type T published so far.</summary>
    protected List<T> Published<T>() => GetRequiredService<EventRecorder>().Events.OfType<T>().ToList();

    protected T GetRequiredService<T>() => Application.ServiceProvider.GetRequiredService<T>();

    protected IDisposable ChangeTenant(Guid? tenantId) => GetRequiredService<ICurrentTenant>().Change(tenantId);

    /// <summary>Sets the tenant and a signed-in user of it for the block.</summary>
    protected IDisposable SignIn(Guid? tenantId = null, string userName = "admin")
    {
        // With no tenant given, SignIn uses TenantA, which the tests' event assertions expect.
        tenantId ??= TenantA;
        var tenant = ChangeTenant(tenantId);
        // The tenant claim matches the tenant set just above, so the current tenant and the
        // principal agree.
        var principal = GetRequiredService<ICurrentPrincipalAccessor>().Change(new ClaimsPrincipal(new ClaimsIdentity(
        [
            new Claim(AbpClaimTypes.UserId, UserId.ToString()),
            new Claim(AbpClaimTypes.UserName, userName),
            new Claim(AbpClaimTypes.TenantId, tenantId.ToString())
        ], "test")));
        // The block is undone in reverse order: the principal is restored first, then the tenant.
        return new DisposeAction(() =>
        {
            principal.Dispose();
            tenant.Dispose();
        });
    }
}
