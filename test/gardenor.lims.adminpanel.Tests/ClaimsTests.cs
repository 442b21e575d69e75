/*
 * Checks the claims a signed-in principal receives, plus two helpers that read a branch id back.
 * The principal factory is expected to add a TenantName claim, looked up by tenant id in
 * configuration, and a BranchId claim. FindBranchId reads the branch id from an identity;
 * GetBranchIdFromToken reads it from a serialized JWT. The configuration is replaced so that only
 * TenantA has a name.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Security.Claims;
using Xunit;

namespace gardenor.lims.adminpanel.Tests;

public class ClaimsTests : AdminpanelTestBase
{
    protected override void ConfigureServices(IServiceCollection services)
    {
        // The index in 'Tenants:0' makes Tenants a list when configuration is bound. One entry is
        // enough to name TenantA and leave TenantB unnamed.
        services.ReplaceConfiguration(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Tenants:0:Id"] = TenantA.ToString(),
            ["Tenants:0:Name"] = "Cairo Lab"
        }).Build());
    }

    /// <summary>
    /// Every principal carries the user id. The tenant claim is added only when an id is given,
    /// null standing for a host user.
    /// </summary>
    private static ClaimsPrincipal Principal(Guid? tenantId, params Claim[] claims) => new(new ClaimsIdentity(
        claims.Append(new Claim(AbpClaimTypes.UserId, UserId.ToString()))
            .Concat(tenantId == null ? [] : [new Claim(AbpClaimTypes.TenantId, tenantId.ToString())]), "test"));

    [Fact]
    public async Task A_signed_in_users_principal_gets_the_branch_and_tenant_name_claims_once()
    {
        var factory = GetRequiredService<IAbpClaimsPrincipalFactory>();

        var principal = await factory.CreateAsync(Principal(TenantA));
        // Running the factory again on its own output must not add a second TenantName, which
        // Assert.Single checks.
        await factory.CreateAsync(principal);

        Assert.Equal("Cairo Lab", Assert.Single(principal.FindAll("TenantName")).Value);
        // With no branch chosen, the BranchId claim is present but empty.
        Assert.Equal(string.Empty, principal.FindFirst("BranchId").Value);
        Assert.Null((await factory.CreateAsync(Principal(TenantB))).FindFirst("TenantName"));
        Assert.Null((await factory.CreateAsync(Principal(null))).FindFirst("TenantName"));
    }

    [Fact]
    public void FindBranchId_gives_the_guid_of_the_claim_or_null()
    {
        var branchId = Guid.NewGuid();

        Assert.Equal(branchId, Principal(null, new Claim("BranchId", branchId.ToString())).Identity.FindBranchId());
        Assert.Null(Principal(null).Identity.FindBranchId());
        // Whitespace and non-guid text both give null rather than throwing.
        Assert.Null(Principal(null, new Claim("BranchId", " ")).Identity.FindBranchId());
        Assert.Null(Principal(null, new Claim("BranchId", "branch-1")).Identity.FindBranchId());
    }

    [Fact]
    public void GetBranchIdFromToken_reads_the_claim_of_a_jwt()
    {
        // The token is unsigned, which is enough for the claim to be read back.
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: [new Claim("BranchId", "b-7")]));

        Assert.Equal("b-7", Helpers.GetBranchIdFromToken(token));
        Assert.Null(Helpers.GetBranchIdFromToken(new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken())));
        // An empty string gives null rather than an exception.
        Assert.Null(Helpers.GetBranchIdFromToken(""));
    }
}
