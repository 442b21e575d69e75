/*
 * Boots the domain module alone, outside the shared test base, and checks that initialization
 * registers the specialty manager as a service.
 */
using gardenor.lims.adminpanel.Specialty;
using Volo.Abp;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class DomainModuleTests
{
    [Fact]
    public async Task Module_initializes_and_registers_its_domain_services()
    {
        using var application = await AbpApplicationFactory.CreateAsync<adminpanelDomainModule>();
        await application.InitializeAsync();

        Assert.Contains(application.Services, d => d.ServiceType == typeof(ISpecialtyManager));
    }
}
