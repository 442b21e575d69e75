// Stand-in for the ABP package Volo.Abp.AutoMapper, which no registry serves: it hands on to
// AutoMapper, with the profiles of the given module's assembly.
using Microsoft.Extensions.DependencyInjection;

namespace Volo.Abp.AutoMapper;

public static class AbpAutoMapperServiceCollectionExtensions
{
    public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
        => services.AddAutoMapper(typeof(TContext).Assembly);
}
