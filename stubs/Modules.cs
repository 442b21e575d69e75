// Stand-ins for the ABP modules that adminpanelDomainModule depends on and no registry serves.
// They are empty; the work that their packages do for this module is in the other stand-ins here.
using Volo.Abp.Domain;
using Volo.Abp.Modularity;

namespace Volo.Abp.AuditLogging { [DependsOn(typeof(AbpDddDomainModule))] public class AbpAuditLoggingDomainModule : AbpModule { } }
namespace Volo.Abp.BackgroundJobs { [DependsOn(typeof(AbpDddDomainModule))] public class AbpBackgroundJobsDomainModule : AbpModule { } }
namespace Volo.Abp.FeatureManagement { [DependsOn(typeof(AbpDddDomainModule))] public class AbpFeatureManagementDomainModule : AbpModule { } }
namespace Volo.Abp.Identity { [DependsOn(typeof(AbpDddDomainModule))] public class AbpIdentityDomainModule : AbpModule { } }
namespace Volo.Abp.OpenIddict { [DependsOn(typeof(AbpDddDomainModule))] public class AbpOpenIddictDomainModule : AbpModule { } }
namespace Volo.Abp.PermissionManagement.OpenIddict { [DependsOn(typeof(AbpDddDomainModule))] public class AbpPermissionManagementDomainOpenIddictModule : AbpModule { } }
namespace Volo.Abp.PermissionManagement.Identity { [DependsOn(typeof(AbpDddDomainModule))] public class AbpPermissionManagementDomainIdentityModule : AbpModule { } }
namespace Volo.Abp.SettingManagement { [DependsOn(typeof(AbpDddDomainModule))] public class AbpSettingManagementDomainModule : AbpModule { } }
namespace Volo.Abp.TenantManagement { [DependsOn(typeof(AbpDddDomainModule))] public class AbpTenantManagementDomainModule : AbpModule { } }
namespace Volo.Abp.Emailing { public class AbpEmailingModule : AbpModule { } }
namespace AbpExt.BranchAuthorityManagement { public class BranchAuthorityManagementDomainModule : AbpModule { } }
