/*
 * Declares the admin panel domain module. It pulls in the shared and ABP domain modules it builds
 * on and, during service setup, wires object mapping, tenancy and a database-backed localization
 * source.
 */
using AbpExt.BranchAuthorityManagement;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using gardenor.lims.adminpanel.Localization;
using gardenor.lims.adminpanel.LocalizationText.Contributors;
using gardenor.lims.shared;
using Volo.Abp.SettingManagement;
using Volo.Abp.AuditLogging;
using Volo.Abp.BackgroundJobs;
using Volo.Abp.FeatureManagement;
using Volo.Abp.Identity;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.OpenIddict;
using Volo.Abp.PermissionManagement.Identity;
using Volo.Abp.PermissionManagement.OpenIddict;
using Volo.Abp.TenantManagement;
using Volo.Abp.Emailing;
using Volo.Abp.AutoMapper;

namespace gardenor.lims.adminpanel;

/// <summary>
/// ABP loads and configures every module listed here before this one, so their services and
/// settings exist when ConfigureServices runs.
/// </summary>
[DependsOn(
    typeof(sharedDomainModule),
    typeof(adminpanelDomainSharedModule),
    typeof(AbpAuditLoggingDomainModule),
    typeof(AbpBackgroundJobsDomainModule),
    typeof(AbpFeatureManagementDomainModule),
    typeof(AbpIdentityDomainModule),
    typeof(AbpOpenIddictDomainModule),
    typeof(AbpPermissionManagementDomainOpenIddictModule),
    typeof(AbpPermissionManagementDomainIdentityModule),
    typeof(AbpSettingManagementDomainModule),
    typeof(AbpTenantManagementDomainModule),
    typeof(AbpEmailingModule),
    typeof(BranchAuthorityManagementDomainModule)
)]
public class adminpanelDomainModule : AbpModule
{
    /// <summary>
    /// Registers AutoMapper for this assembly's profiles and turns multi-tenancy on, so
    /// IMultiTenant entities are filtered by the current tenant. Texts stored in the database take
    /// part in the adminpanel localization resource.
    /// </summary>
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Registers an AutoMapper-backed object mapper keyed to this module type, which services
        // can resolve as IObjectMapper<adminpanelDomainModule>.
        context.Services.AddAutoMapperObjectMapper<adminpanelDomainModule>();
        Configure<AbpMultiTenancyOptions>(options =>
        {
            options.IsEnabled = true;
        });
        Configure<AbpLocalizationOptions>(options =>
        {
            // Get<adminpanelResource> requires the resource to be registered already. The database
            // contributor is appended to whatever contributors the resource has.
            options.Resources.Get<adminpanelResource>().Contributors.Add(new DbLocalizationResourceContributor());
        });
    }
}
