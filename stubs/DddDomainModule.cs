// Stand-in for the ABP modules behind the domain layer (Volo.Abp.Ddd.Domain with the event bus,
// data and multi-tenancy modules), which no registry serves. Without Autofac, its registrar does
// what ABP's property injection and registration hooks do: it gives each created service that has
// a LazyServiceProvider property its provider, and collects the event handlers, data seed
// contributors and claims contributors that the container holds. The tenant store's tenants are
// bound from the configuration.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.Domain;

public class AbpDddDomainModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        var registrars = context.Services.GetConventionalRegistrars();
        registrars[registrars.FindIndex(r => r is DefaultConventionalRegistrar)] = new AbpStubConventionalRegistrar();
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpDefaultTenantStoreOptions>(context.Services.GetConfiguration());
    }
}

public class AbpStubConventionalRegistrar : DefaultConventionalRegistrar
{
    private static readonly Type[] HandlerInterfaces = [typeof(ILocalEventHandler<>), typeof(IDistributedEventHandler<>)];

    public override void AddType(IServiceCollection services, Type type)
    {
        base.AddType(services, type);
        if (!services.Any(d => d.ServiceType == type))
        {
            return;
        }
        if (type.GetInterfaces().Any(i => i.IsGenericType && HandlerInterfaces.Contains(i.GetGenericTypeDefinition())))
        {
            services.Configure<AbpEventHandlerOptions>(options => options.Handlers.Add(type));
        }
        if (typeof(IDataSeedContributor).IsAssignableFrom(type))
        {
            services.Configure<AbpDataSeedOptions>(options => options.Contributors.Add(type));
        }
        if (typeof(IAbpClaimsPrincipalContributor).IsAssignableFrom(type))
        {
            services.Configure<AbpClaimsPrincipalFactoryOptions>(options => options.Contributors.Add(type));
        }
    }

    protected override ServiceDescriptor CreateServiceDescriptor(Type implementationType, object serviceKey,
        Type exposingServiceType, List<ServiceIdentifier> allExposingServiceTypes, ServiceLifetime lifeTime)
    {
        var descriptor = base.CreateServiceDescriptor(implementationType, serviceKey, exposingServiceType, allExposingServiceTypes, lifeTime);
        var property = implementationType.GetProperty(nameof(Services.DomainService.LazyServiceProvider));
        if (serviceKey != null || descriptor.ImplementationType == null
            || property?.PropertyType != typeof(IAbpLazyServiceProvider) || !property.CanWrite)
        {
            return descriptor;
        }
        return ServiceDescriptor.Describe(exposingServiceType, provider =>
        {
            var service = ActivatorUtilities.CreateInstance(provider, implementationType);
            property.SetValue(service, provider.GetRequiredService<IAbpLazyServiceProvider>());
            return service;
        }, lifeTime);
    }
}
