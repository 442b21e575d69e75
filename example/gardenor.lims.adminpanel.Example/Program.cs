// The host's part: start the module with its data layer, sign a user of a tenant in, create the
// schema, seed the lab user and the data, call a domain service through the container and print
// what comes back.
using System.Security.Claims;
using FluentResults;
using gardenor.lims.adminpanel.Data;
using gardenor.lims.adminpanel.EntityFrameworkCore;
using gardenor.lims.adminpanel.Specialty;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Security.Claims;

// Builds the host around the EF Core module; InitializeAsync must finish before any service is
// resolved from the container.
using var application = await AbpApplicationFactory.CreateAsync<adminpanelEntityFrameworkCoreModule>();
await application.InitializeAsync();
var services = application.ServiceProvider;

// A new tenant id each run, used as the current tenant, put into the user's claims and passed to
// both seeders.
var tenantId = Guid.NewGuid();
// Both Change scopes end with the block, which restores the earlier tenant and principal before
// shutdown.
using (services.GetRequiredService<ICurrentTenant>().Change(tenantId, "example"))
using (services.GetRequiredService<ICurrentPrincipalAccessor>().Change(new ClaimsPrincipal(new ClaimsIdentity(
[
    new Claim(AbpClaimTypes.UserId, Guid.NewGuid().ToString()),
    new Claim(AbpClaimTypes.UserName, "admin"),
    new Claim(AbpClaimTypes.TenantId, tenantId.ToString())
], "example"))))
{
    // The schema is migrated first, so the seeders below have tables to write to.
    await services.GetRequiredService<IadminpanelDbSchemaMigrator>().MigrateAsync();
    // The result's flags show whether the lab user and its admin role were created in this call.
    var seeded = await services.GetRequiredService<IGlabUserDataSeeder>().SeedAsync("admin@lab.example", "1q2w3E*", tenantId);
    Console.WriteLine($"Glab user seeding: user created {seeded.CreatedAdminUser}, admin role created {seeded.CreatedAdminRole}");
    // Runs the registered data seed contributors for this tenant.
    await services.GetRequiredService<IDataSeeder>().SeedAsync(new DataSeedContext(tenantId));
    Console.WriteLine("Data seeding: done");

    var specialties = services.GetRequiredService<ISpecialtyManager>();
    // "Cardiology" is given twice, so the third call tests the manager with a name already created
    // in this tenant.
    foreach (var name in new[] { "Cardiology", "Hematology", "Cardiology" })
    {
        Print($"Create specialty '{name}'", await specialties.CreateAsync(SpecialtyEntity.Create(Guid.NewGuid(), name)));
    }
}

await application.ShutdownAsync();

// Reads Value only when IsSuccess, since FluentResults throws on Value of a failed result;
// otherwise joins all error messages with "; ".
static void Print(string action, Result<SpecialtyEntity> result)
{
    Console.WriteLine(result.IsSuccess
        ? $"{action}: ok, id {result.Value.Id}"
        : $"{action}: failed, {string.Join("; ", result.Errors.Select(e => e.Message))}");
}
