// Part of the stand-in for the maker's Welletec.Common clients of the common server: the one way
// they all call it (POST with a JSON body or none, JSON answer).
using System.Net;
using System.Net.Http.Json;

namespace Welletec.Common.Web.Client;

internal static class HttpClientJsonExtensions
{
    /// <summary>Posts the body as JSON (or no body when null).</summary>
    public static Task<HttpResponseMessage> PostJsonAsync(this HttpClient httpClient, string route, object? body, CancellationToken cancellationToken) =>
        body is null ? httpClient.PostAsync(route, null, cancellationToken) : httpClient.PostAsJsonAsync(route, body, cancellationToken);

    /// <summary>Posts and fails unless the server answers with a success status.</summary>
    public static async Task RequestAsync(this HttpClient httpClient, string route, object? body, CancellationToken cancellationToken)
    {
        using var response = await httpClient.PostJsonAsync(route, body, cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    /// <summary>Posts and reads the answer; fails unless the server answers with a success status and a value.</summary>
    public static async Task<T> RequestAsync<T>(this HttpClient httpClient, string route, object? body, CancellationToken cancellationToken)
    {
        using var response = await httpClient.PostJsonAsync(route, body, cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>(cancellationToken) ?? throw new InvalidOperationException($"The common server gave an empty answer to {route}.");
    }

    /// <summary>Posts and reads the answer, or null when the server answers 404.</summary>
    public static async Task<T?> FindAsync<T>(this HttpClient httpClient, string route, object? body, CancellationToken cancellationToken) where T : class
    {
        using var response = await httpClient.PostJsonAsync(route, body, cancellationToken);
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>(cancellationToken);
    }
}
