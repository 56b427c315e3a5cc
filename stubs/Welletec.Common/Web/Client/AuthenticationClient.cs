// Stand-in for the maker's Welletec.Common client of the common server's authentication, which no
// registry serves. A real HTTP client: the stand-in of the common server follows these routes.
//
// Routes (all POST, relative to the HttpClient's base address; JSON bodies and answers):
//   api/v1/auth/login     body AuthRequestDto {login, password}, no token
//                         → AuthResultDto: the user's access token (a JWT) or why there is none
//   api/v1/auth/exchange  no body; "Authorization: Bearer <user token>" and
//                         "x-cas-product-server: <identifier of a product server>"
//                         → AuthResultDto: a token for that product server
//   api/v1/auth/session   no body; "Authorization: Bearer <token>"
//                         → UserSessionDto {productsKit}: the products kit of the token's session
//
// AuthResultDto on the wire is one JSON object whose "type" (anywhere in it) tells its kind:
//   {"type":"token","accessToken":"..."}                    AuthResponseDto
//   {"type":"second-factor"}                                Auth2RequestDto
//   {"type":"second-factor-registration"}                   Auth2RegistrationRequestDto
//   {"type":"error","errorDescription":"..."}               AuthErrorDto
// with any status (a refusal may come as 401 with an "error" object); an answer that is not
// application/json with a failure status fails the call.
using System.Net.Http.Json;
using System.Text.Json;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Client;

public class AuthenticationClient
{
    private const string LOGIN_ROUTE = "api/v1/auth/login";
    private const string EXCHANGE_ROUTE = "api/v1/auth/exchange";
    private const string SESSION_ROUTE = "api/v1/auth/session";

    /// <summary>The "type" of a result may stand anywhere in its object.</summary>
    private static readonly JsonSerializerOptions _ResultJsonOptions = new(JsonSerializerDefaults.Web) { AllowOutOfOrderMetadataProperties = true };

    private readonly HttpClient _HttpClient;

    public AuthenticationClient(HttpClient httpClient) => _HttpClient = httpClient;

    /// <summary>Logs a user in by login and password.</summary>
    public Task<AuthResultDto> LoginAsync(AuthRequestDto request, CancellationToken cancellationToken) =>
        PostForResultAsync(LOGIN_ROUTE, request, cancellationToken);

    /// <summary>Exchanges the bearer token of the client for a token of the product server its headers name.</summary>
    public Task<AuthResultDto> ExchangeAsync(CancellationToken cancellationToken) =>
        PostForResultAsync(EXCHANGE_ROUTE, null, cancellationToken);

    /// <summary>The session of the client's bearer token.</summary>
    public Task<UserSessionDto> GetSessionAsync(CancellationToken cancellationToken) =>
        _HttpClient.RequestAsync<UserSessionDto>(SESSION_ROUTE, null, cancellationToken);

    private async Task<AuthResultDto> PostForResultAsync(string route, object? body, CancellationToken cancellationToken)
    {
        using var response = await _HttpClient.PostJsonAsync(route, body, cancellationToken);
        if (response.Content.Headers.ContentType?.MediaType != "application/json")
            response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<AuthResultDto>(_ResultJsonOptions, cancellationToken)
               ?? throw new InvalidOperationException($"The common server gave an empty answer to {route}.");
    }
}
