// Stand-in for the ABP packages Volo.Abp.EventBus and Volo.Abp.EventBus.Abstractions, which no
// registry serves. PublishAsync hands the event at once to every handler of its type registered in
// the container (there is no unit of work to wait for), each resolved in a scope of its own.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.EventBus
{
    public class AbpEventHandlerOptions
    {
        /// <summary>Handler types, collected from the container when the services are configured.</summary>
        public List<Type> Handlers { get; } = new();
    }

    public abstract class EventBusBase(IServiceScopeFactory serviceScopeFactory, IOptions<AbpEventHandlerOptions> options)
    {
        protected async Task TriggerHandlersAsync<TEvent>(Type handlerInterface, TEvent eventData)
        {
            var closedInterface = handlerInterface.MakeGenericType(eventData.GetType());
            var method = closedInterface.GetMethod("HandleEventAsync");
            foreach (var handlerType in options.Value.Handlers.Where(closedInterface.IsAssignableFrom))
            {
                using var scope = serviceScopeFactory.CreateScope();
                var handler = scope.ServiceProvider.GetRequiredService(handlerType);
                await (Task)method.Invoke(handler, [eventData]);
            }
        }
    }
}

namespace Volo.Abp.EventBus.Local
{
    public interface ILocalEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }

    public interface ILocalEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true) where TEvent : class;
    }

    public class LocalEventBus(IServiceScopeFactory serviceScopeFactory, IOptions<AbpEventHandlerOptions> options)
        : EventBusBase(serviceScopeFactory, options), ILocalEventBus, ISingletonDependency
    {
        public Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true) where TEvent : class
            => TriggerHandlersAsync(typeof(ILocalEventHandler<>), eventData);
    }
}

namespace Volo.Abp.EventBus.Distributed
{
    public interface IDistributedEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }

    public interface IDistributedEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true, bool useOutbox = true) where TEvent : class;
    }

    public class LocalDistributedEventBus(IServiceScopeFactory serviceScopeFactory, IOptions<AbpEventHandlerOptions> options)
        : EventBusBase(serviceScopeFactory, options), IDistributedEventBus, ISingletonDependency
    {
        public Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true, bool useOutbox = true) where TEvent : class
            => TriggerHandlersAsync(typeof(IDistributedEventHandler<>), eventData);
    }
}
