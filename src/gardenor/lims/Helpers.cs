/*
 * Reads the BranchId claim from an identity as a Guid, or from a raw JWT as text.
 */
using System;
using JetBrains.Annotations;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using Volo.Abp;

namespace gardenor.lims;

public static class Helpers
{
    public static Guid? FindBranchId([NotNull] this IIdentity? identity)
    {
        Check.NotNull(identity, nameof(identity));

        // نجيب الـ claims من الهوية
        var claimsIdentity = identity as ClaimsIdentity;
        var claim = claimsIdentity?.Claims?.FirstOrDefault(c => c.Type == "BranchId");

        // A missing or blank claim, such as the empty value that CustomClaimsPrincipalContributor
        // adds, gives null.
        if (claim == null || string.IsNullOrWhiteSpace(claim.Value))
        {
            return null;
        }

        // نحاول نحول الـ BranchId إلى Guid
        if (Guid.TryParse(claim.Value, out var branchId))
        {
            return branchId;
        }

        // A value that is not a Guid also gives null rather than throwing.
        return null;
    }

    public static string? GetBranchIdFromToken(string? token)
    {
        if (token.IsNullOrEmpty())
            return null;

        var handler = new JwtSecurityTokenHandler();

        // ReadJwtToken throws on a string that is not in JWT form. The claim value is returned as
        // text and is not parsed.
        var jwtToken = handler.ReadJwtToken(token);

        var branchClaim = jwtToken.Claims.FirstOrDefault(x => x.Type == "BranchId");

        return branchClaim?.Value;
    }


}
