// Part of the stand-in for the common server: the routes of its authentication (login, token
// exchange, session), of its products kits and of its organization structure, as the clients
// AuthenticationClient and OrganizationClient (stubs/Welletec.Common) and the web server's
// ProductsKitsManager call them. Profiles: ProfileRoutes.cs.
using Welletec.Common.Web.DataModels;

namespace StandInServer.Common;

public static class CommonRoutes
{
    public static WebApplication MapCommon(this WebApplication app)
    {
        // Anonymous: the snapshot of all products kits, their addresses pointing at this stand-in.
        app.MapPost("/api/products-kits/get-snapshot", (StandInState state, HttpRequest request) =>
        {
            lock (state.Sync)
                return new ProductsKitsSnapshotDto
                {
                    Timestamp = state.ProductsKitsTimestamp.ToString(),
                    ProductsKits = state.ProductsKits.Select(kit => WithOwnAddress(kit, request)).ToList(),
                };
        });

        // A user's token in the first products kit, or an error result for a wrong login or password.
        app.MapPost("/api/v1/auth/login", (AuthRequestDto body, StandInState state, TokenService tokens) =>
        {
            lock (state.Sync)
            {
                var user = state.Users.FirstOrDefault(item => item.Login == body.Login && item.Password == body.Password);
                if (user is null)
                    return Results.Json<AuthResultDto>(new AuthErrorDto { ErrorDescription = "Wrong login or password." }, statusCode: 401);
                return Results.Json<AuthResultDto>(new AuthResponseDto { AccessToken = tokens.Issue(user, state.ProductsKits[0].Id, state.ProductsKitsTimestamp) });
            }
        });

        // The bearer's token exchanged for a token of the product server named by x-cas-product-server (one of its kit's servers).
        app.MapPost("/api/v1/auth/exchange", async (HttpRequest request, StandInState state, TokenService tokens) =>
        {
            var token = await tokens.ValidateAsync(request);
            if (token is null)
                return Results.Json<AuthResultDto>(new AuthErrorDto { ErrorDescription = "The access token is missing or not valid." }, statusCode: 401);
            var serverIdentifier = request.Headers["x-cas-product-server"].ToString();
            lock (state.Sync)
            {
                var kit = FindKit(state, token);
                var user = state.Users.FirstOrDefault(item => item.Id.ToString() == token.GetClaim("nameidentifier").Value);
                if (kit is null || user is null)
                    return Results.Json<AuthResultDto>(new AuthErrorDto { ErrorDescription = "The token's user or products kit is unknown." }, statusCode: 401);
                if (kit.Products?.Any(item => item.Server?.Identifier == serverIdentifier) != true)
                    return Results.Json<AuthResultDto>(new AuthErrorDto { ErrorDescription = $"The products kit has no server '{serverIdentifier}'." }, statusCode: 400);
                return Results.Json<AuthResultDto>(new AuthResponseDto { AccessToken = tokens.Issue(user, kit.Id, state.ProductsKitsTimestamp) });
            }
        });

        // The session of the bearer's token: its products kit.
        app.MapPost("/api/v1/auth/session", async (HttpRequest request, StandInState state, TokenService tokens) =>
        {
            var token = await tokens.ValidateAsync(request);
            if (token is null)
                return Results.Unauthorized();
            lock (state.Sync)
                return FindKit(state, token) is { } kit ? Results.Ok(new UserSessionDto { ProductsKit = WithOwnAddress(kit, request) }) : Results.NotFound();
        });

        // The users, posts and units with the given ids.
        app.MapPost("/api/v1/organization/find-entities", async (FindEntitiesRequestDto body, HttpRequest request, StandInState state, TokenService tokens) =>
        {
            if (await tokens.ValidateAsync(request) is null)
                return Results.Unauthorized();
            lock (state.Sync)
                return Results.Ok(new FindEntitiesResponseDto
                {
                    Users = state.Users.Where(item => body.Ids.Contains(item.Id)).Select(item => new EntityDto { Id = item.Id, Type = EntityType.User }).ToList(),
                    Posts = state.Organization.Posts.Where(item => body.Ids.Contains(item.Id)).Select(item => new EntityDto { Id = item.Id, Type = EntityType.Post }).ToList(),
                    Units = state.Organization.Units.Where(item => body.Ids.Contains(item.Id)).Select(item => new EntityDto { Id = item.Id, Type = EntityType.Unit }).ToList(),
                });
        });

        app.MapProfiles();
        return app;
    }

    private static ProductsKitDto? FindKit(StandInState state, Microsoft.IdentityModel.JsonWebTokens.JsonWebToken token) =>
        state.ProductsKits.FirstOrDefault(item => item.Id.ToString() == token.GetClaim("pkid").Value);

    /// <summary>A copy of the kit whose addresses have "{self}" replaced by the address the request came to.</summary>
    private static ProductsKitDto WithOwnAddress(ProductsKitDto kit, HttpRequest request) => new()
    {
        Id = kit.Id,
        Name = kit.Name,
        Products = kit.Products?.Select(product => new ProductsKitProductDto
        {
            Id = product.Id,
            Server = product.Server is null ? null : new ProductServerDto
            {
                Identifier = product.Server.Identifier,
                RemoteAddress = product.Server.RemoteAddress?.Replace("{self}", $"{request.Scheme}://{request.Host}"),
            },
            Database = product.Database,
        }).ToList(),
    };
}
