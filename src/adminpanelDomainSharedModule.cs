using gardenor.lims.adminpanel.Localization;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;

namespace gardenor.lims.adminpanel;

/// <summary>
/// Registers the adminpanel localization resource with its embedded JSON texts.
/// </summary>
[DependsOn(typeof(AbpLocalizationModule))]
public class adminpanelDomainSharedModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpLocalizationOptions>(options =>
        {
            options.Resources
                .Add<adminpanelResource>("en")
                .AddVirtualJson("/Localization/adminpanel");
        });
    }
}
