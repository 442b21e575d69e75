// Stand-in for the ABP packages Volo.Abp.Security and Volo.Abp.Users, which no registry serves:
// the current principal flows with the async context, the current user is read from it, and the
// claims-principal factory runs the registered claims contributors on a signed-in user's principal.
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.Security.Claims
{
    public static class AbpClaimTypes
    {
        public static string UserId { get; set; } = ClaimTypes.NameIdentifier;
        public static string UserName { get; set; } = ClaimTypes.Name;
        public static string TenantId { get; set; } = "tenantid";
    }

    public interface ICurrentPrincipalAccessor
    {
        ClaimsPrincipal Principal { get; }
        IDisposable Change(ClaimsPrincipal principal);
    }

    public class ThreadCurrentPrincipalAccessor : ICurrentPrincipalAccessor, ISingletonDependency
    {
        private readonly AsyncLocal<ClaimsPrincipal> Current = new();

        public ClaimsPrincipal Principal => Current.Value ?? Thread.CurrentPrincipal as ClaimsPrincipal;

        public IDisposable Change(ClaimsPrincipal principal)
        {
            var parent = Current.Value;
            Current.Value = principal;
            return new DisposeAction(() => Current.Value = parent);
        }
    }

    public class AbpClaimsPrincipalContributorContext(ClaimsPrincipal claimsPrincipal, IServiceProvider serviceProvider)
    {
        public ClaimsPrincipal ClaimsPrincipal { get; } = claimsPrincipal;
        public IServiceProvider ServiceProvider { get; } = serviceProvider;
    }

    public interface IAbpClaimsPrincipalContributor
    {
        Task ContributeAsync(AbpClaimsPrincipalContributorContext context);
    }

    public class AbpClaimsPrincipalFactoryOptions
    {
        /// <summary>Contributor types, collected from the container when the services are configured.</summary>
        public List<Type> Contributors { get; } = new();
    }

    public interface IAbpClaimsPrincipalFactory
    {
        Task<ClaimsPrincipal> CreateAsync(ClaimsPrincipal existsClaimsPrincipal = null);
    }

    /// <summary>Runs every registered contributor, each in a scope of its own, on the principal.</summary>
    public class AbpClaimsPrincipalFactory(IServiceScopeFactory serviceScopeFactory, IOptions<AbpClaimsPrincipalFactoryOptions> options)
        : IAbpClaimsPrincipalFactory, ITransientDependency
    {
        public virtual async Task<ClaimsPrincipal> CreateAsync(ClaimsPrincipal existsClaimsPrincipal = null)
        {
            // ABP gives a new identity an authentication type and runs all contributors in one
            // shared scope. Here the new identity has no authentication type, so its
            // IsAuthenticated is false.
            var principal = existsClaimsPrincipal ?? new ClaimsPrincipal(new ClaimsIdentity());
            foreach (var contributorType in options.Value.Contributors)
            {
                using var scope = serviceScopeFactory.CreateScope();
                var contributor = (IAbpClaimsPrincipalContributor)scope.ServiceProvider.GetRequiredService(contributorType);
                await contributor.ContributeAsync(new AbpClaimsPrincipalContributorContext(principal, scope.ServiceProvider));
            }
            return principal;
        }
    }
}

namespace System.Security.Principal
{
    public static class AbpClaimsIdentityExtensions
    {
        public static Guid? FindUserId(this IIdentity identity) => FindGuid(identity, AbpClaimTypes.UserId);

        public static Guid? FindTenantId(this IIdentity identity) => FindGuid(identity, AbpClaimTypes.TenantId);

        private static Guid? FindGuid(IIdentity identity, string claimType)
        {
            var value = (identity as ClaimsIdentity)?.FindFirst(claimType)?.Value;
            return Guid.TryParse(value, out var guid) ? guid : null;
        }
    }
}

namespace Volo.Abp.Users
{
    /// <summary>
    /// ABP's ICurrentUser also has IsAuthenticated, Email, Roles, FindClaim and IsInRole, while
    /// this stub offers only Id, UserName and TenantId.
    /// </summary>
    public interface ICurrentUser
    {
        Guid? Id { get; }
        string UserName { get; }
        Guid? TenantId { get; }
    }

    public class CurrentUser(ICurrentPrincipalAccessor principalAccessor) : ICurrentUser, ITransientDependency
    {
        public Guid? Id => principalAccessor.Principal?.Identity?.FindUserId();
        public string UserName => Find(AbpClaimTypes.UserName);
        public Guid? TenantId => principalAccessor.Principal?.Identity?.FindTenantId();

        private string Find(string claimType) => principalAccessor.Principal?.FindFirst(claimType)?.Value;
    }
}
