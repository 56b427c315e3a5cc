// Part of the stand-in for the common server: the issuer of its access tokens, RS256 JWTs signed
// with Keys/private.pem, whose public half (Keys/public.pem) the web server checks them with.
// Issuer and audience are "Welletec" (the web server's JwtTokenOptions). Claims, read literally by
// the web server: pkid (the products kit's id), pkts (the kits' moment, Unix milliseconds),
// nameidentifier (the user's id), name (the login), role (one claim per role id of the user).
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Welletec.Common.Web.Extensions;

namespace StandInServer.Common;

public class TokenService
{
    public const string ISSUER = "Welletec";
    public const string AUDIENCE = "Welletec";

    private readonly RsaSecurityKey _Key;
    private readonly JsonWebTokenHandler _Handler = new();

    public TokenService(string privateKeyPath)
    {
        var rsa = RSA.Create();
        rsa.ImportFromPem(File.ReadAllText(privateKeyPath));
        _Key = new RsaSecurityKey(rsa);
    }

    /// <summary>A token of the user in the products kit, valid for 12 hours.</summary>
    public string Issue(UserSeed user, Guid productsKitId, long productsKitsTimestamp)
    {
        var claims = new List<Claim>
        {
            new("pkid", productsKitId.ToString()),
            new("pkts", productsKitsTimestamp.ToString()),
            new("nameidentifier", user.Id.ToString()),
            new("name", user.Login),
        };
        claims.AddRange(user.Roles.Select(role => new Claim("role", role)));
        return _Handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = ISSUER,
            Audience = AUDIENCE,
            Subject = new ClaimsIdentity(claims),
            Expires = DateTime.UtcNow.AddHours(12),
            SigningCredentials = new SigningCredentials(_Key, SecurityAlgorithms.RsaSha256),
        });
    }

    /// <summary>The token of an "Authorization: Bearer" header if this stand-in issued it and it is still valid, else null.</summary>
    public async Task<JsonWebToken?> ValidateAsync(HttpRequest request)
    {
        var token = request.Headers.GetJwtAccessToken();
        if (token is null)
            return null;
        var result = await _Handler.ValidateTokenAsync(token, new TokenValidationParameters
        {
            ValidIssuer = ISSUER,
            ValidAudience = AUDIENCE,
            IssuerSigningKey = _Key,
        });
        return result.IsValid ? (JsonWebToken)result.SecurityToken : null;
    }
}
