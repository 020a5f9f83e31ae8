// Stand-in for the portal's own back-end server (which cannot be had): the sign-in stand-in's keys,
// one-time codes and tokens. An RSA key made at start signs every token (RS256).
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.PortalService.Auth;

public class Tokens
{
    public const string ClientId = "veldabex-portal";
    public const string ApiAudience = "veldabex-portal-api";
    public static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);

    private readonly RSA _rsa = RSA.Create(2048);
    private readonly JsonWebTokenHandler _handler = new();
    public RsaSecurityKey Key { get; }
    /// <summary>Issuers this process has signed tokens as (the issuer is taken from each request's scheme and host).</summary>
    public ConcurrentDictionary<string, bool> Issuers { get; } = new();
    public ConcurrentDictionary<string, AuthCode> Codes { get; } = new();

    public Tokens() => Key = new RsaSecurityKey(_rsa) { KeyId = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(8)) };

    /// <summary>The issuer seen by the caller, e.g. "http://127.0.0.1:5100/".</summary>
    public static string Issuer(HttpRequest request) => $"{request.Scheme}://{request.Host}/";

    public static string NewHandle() => Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));

    public static string S256(string verifier) => Base64UrlEncoder.Encode(SHA256.HashData(System.Text.Encoding.ASCII.GetBytes(verifier)));

    public object Jwks()
    {
        var p = _rsa.ExportParameters(false);
        return new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = Key.KeyId, n = Base64UrlEncoder.Encode(p.Modulus), e = Base64UrlEncoder.Encode(p.Exponent) } } };
    }

    public string IdToken(string issuer, UserDto user, string nonce)
    {
        var claims = new Dictionary<string, object>
        {
            ["sub"] = user.Id.ToString(),
            ["name"] = $"{user.FirstName} {user.LastName}",
            ["preferred_username"] = user.UserName,
            ["email"] = user.Email,
        };
        if (!string.IsNullOrEmpty(nonce)) claims["nonce"] = nonce;
        return Create(issuer, ClientId, claims);
    }

    public string AccessToken(string issuer, UserDto user, string scope) => Create(issuer, ApiAudience, new Dictionary<string, object>
    {
        ["sub"] = user.Id.ToString(),
        ["name"] = $"{user.FirstName} {user.LastName}",
        ["client_id"] = ClientId,
        ["scope"] = scope,
    });

    private string Create(string issuer, string audience, Dictionary<string, object> claims)
    {
        Issuers[issuer] = true;
        var now = DateTime.UtcNow;
        return _handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = issuer, Audience = audience, Claims = claims,
            IssuedAt = now, NotBefore = now, Expires = now + Lifetime,
            SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.RsaSha256),
        });
    }

    /// <summary>The API accepts the access tokens this process signed.</summary>
    public void ConfigureBearer(JwtBearerOptions o)
    {
        o.MapInboundClaims = false;
        o.TokenValidationParameters = new TokenValidationParameters
        {
            IssuerSigningKey = Key,
            IssuerValidator = (issuer, _, _) => Issuers.ContainsKey(issuer) ? issuer : throw new SecurityTokenInvalidIssuerException($"Unknown issuer {issuer}"),
            ValidAudience = ApiAudience,
            NameClaimType = "name",
        };
    }
}

/// <summary>A one-time authorization code and what it was issued for.</summary>
public record AuthCode(int UserId, string ClientId, string RedirectUri, string Nonce, string CodeChallenge, string Scope, DateTime Expires);

public static class Caller
{
    /// <summary>The caller's user id, from the bearer token's "sub" (0 when there is none).</summary>
    public static int UserId(this ClaimsPrincipal user) => int.TryParse(user.FindFirst("sub")?.Value, out var id) ? id : 0;
}
