// Stand-in for the ABP package Volo.Abp.Guids, which no registry serves.
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Guids;

public interface IGuidGenerator
{
    Guid Create();
}

public class SimpleGuidGenerator : IGuidGenerator, ITransientDependency
{
    public Guid Create() => Guid.NewGuid();
}
