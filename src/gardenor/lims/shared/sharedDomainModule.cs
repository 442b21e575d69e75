using Volo.Abp.Modularity;

namespace gardenor.lims.shared;

/// <summary>
/// The product's shared domain module that this module depends on.
/// </summary>
public class sharedDomainModule : AbpModule
{
}
