// Stand-in for the portal's own back-end server (which cannot be had): its sign-in, an OpenID Connect
// authorization code flow with PKCE (S256) for the portal's AddOidcAuthentication. The user is picked
// from a list of the seed users; there are no passwords.
using System.Net;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;

namespace VeldaBex.PortalService.Auth;

public static class OidcEndpoints
{
    public static void Map(IEndpointRouteBuilder app)
    {
        app.MapGet("/.well-known/openid-configuration", (HttpRequest req) =>
        {
            var iss = Tokens.Issuer(req);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = iss,
                ["authorization_endpoint"] = iss + "connect/authorize",
                ["token_endpoint"] = iss + "connect/token",
                ["userinfo_endpoint"] = iss + "connect/userinfo",
                ["end_session_endpoint"] = iss + "connect/endsession",
                ["jwks_uri"] = iss + ".well-known/jwks",
                ["response_types_supported"] = new[] { "code" },
                ["response_modes_supported"] = new[] { "query" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
                ["scopes_supported"] = new[] { "openid", "profile", "email" },
                ["grant_types_supported"] = new[] { "authorization_code" },
                ["token_endpoint_auth_methods_supported"] = new[] { "none" },
            });
        });

        app.MapGet("/.well-known/jwks", (Tokens tokens) => Results.Json(tokens.Jwks()));

        app.MapGet("/connect/authorize", (HttpRequest req, Store store, Tokens tokens) =>
        {
            var q = req.Query;
            string redirectUri = q["redirect_uri"], state = q["state"];
            if (q["client_id"] != Tokens.ClientId) return Results.BadRequest("unknown client_id");
            if (!Uri.TryCreate(redirectUri, UriKind.Absolute, out var uri) || uri.Scheme is not ("http" or "https"))
                return Results.BadRequest("redirect_uri must be an absolute http(s) URI");
            if (q["response_type"] != "code") return Redirect(redirectUri, state, ("error", "unsupported_response_type"));
            if (q["code_challenge_method"] != "S256" || string.IsNullOrEmpty(q["code_challenge"]))
                return Redirect(redirectUri, state, ("error", "invalid_request"), ("error_description", "PKCE with S256 is required"));
            // No sign-in session is kept: a silent sign-in (prompt=none) always needs the user.
            if (q["prompt"] == "none") return Redirect(redirectUri, state, ("error", "login_required"));

            if (!int.TryParse(q["user"], out var userId))
            {
                var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Sign in (stand-in)</title></head><body>")
                    .Append("<h1>Sign in to the VeldaBex portal</h1><p>Stand-in sign-in: pick a user.</p><ul>");
                foreach (var u in store.Users.Where(u => u.Status == "Active"))
                    html.Append($"<li><a href=\"{WebUtility.HtmlEncode($"/connect/authorize{req.QueryString}&user={u.Id}")}\">")
                        .Append(WebUtility.HtmlEncode($"{u.FirstName} {u.LastName}")).Append("</a> — ")
                        .Append(WebUtility.HtmlEncode(u.OrganizationName)).Append("</li>");
                return Results.Content(html.Append("</ul></body></html>").ToString(), "text/html; charset=utf-8");
            }
            if (store.User(userId) is null) return Results.BadRequest("unknown user");

            var code = Tokens.NewHandle();
            tokens.Codes[code] = new AuthCode(userId, Tokens.ClientId, redirectUri, q["nonce"], q["code_challenge"],
                string.IsNullOrEmpty(q["scope"]) ? "openid" : q["scope"].ToString(), DateTime.UtcNow.AddMinutes(5));
            return Redirect(redirectUri, state, ("code", code));
        });

        app.MapPost("/connect/token", async (HttpRequest req, Store store, Tokens tokens) =>
        {
            var f = await req.ReadFormAsync();
            if (f["grant_type"] != "authorization_code") return Error("unsupported_grant_type");
            if (!tokens.Codes.TryRemove(f["code"].ToString(), out var code) || code.Expires < DateTime.UtcNow
                || code.ClientId != f["client_id"] || code.RedirectUri != f["redirect_uri"]
                || string.IsNullOrEmpty(f["code_verifier"]) || Tokens.S256(f["code_verifier"]) != code.CodeChallenge)
                return Error("invalid_grant");
            var user = store.User(code.UserId);
            if (user is null) return Error("invalid_grant");
            var iss = Tokens.Issuer(req);
            return Results.Json(new
            {
                access_token = tokens.AccessToken(iss, user, code.Scope),
                id_token = tokens.IdToken(iss, user, code.Nonce),
                token_type = "Bearer",
                expires_in = (int)Tokens.Lifetime.TotalSeconds,
                scope = code.Scope,
            });
        });

        app.MapMethods("/connect/userinfo", new[] { "GET", "POST" }, (HttpContext ctx, Store store) =>
        {
            var user = store.User(ctx.User.UserId());
            return user is null ? Results.Unauthorized()
                : Results.Json(new { sub = user.Id.ToString(), name = $"{user.FirstName} {user.LastName}", preferred_username = user.UserName, email = user.Email });
        }).RequireAuthorization();

        app.MapGet("/connect/endsession", (HttpRequest req) =>
        {
            string back = req.Query["post_logout_redirect_uri"], state = req.Query["state"];
            return Uri.TryCreate(back, UriKind.Absolute, out _) ? Redirect(back, state)
                : Results.Content("<!DOCTYPE html><html><body><p>Signed out.</p></body></html>", "text/html; charset=utf-8");
        });
    }

    private static IResult Redirect(string uri, string state, params (string Key, string Value)[] query)
    {
        var all = query.Select(p => KeyValuePair.Create(p.Key, p.Value)).ToList();
        if (!string.IsNullOrEmpty(state)) all.Add(KeyValuePair.Create("state", state));
        return Results.Redirect(QueryHelpers.AddQueryString(uri, all));
    }

    private static IResult Error(string error) => Results.Json(new { error }, statusCode: 400);
}
