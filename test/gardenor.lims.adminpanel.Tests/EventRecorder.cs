using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;

namespace gardenor.lims.adminpanel.Tests;

/// <summary>Handles every local and distributed event, keeping them in the order published.</summary>
public class EventRecorder : ILocalEventHandler<object>, IDistributedEventHandler<object>
{
    public List<object> Events { get; } = new();

    public Task HandleEventAsync(object eventData)
    {
        Events.Add(eventData);
        return Task.CompletedTask;
    }
}
