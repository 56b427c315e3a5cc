using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Base of the area clients. Requests go through the shared HttpClient, so relative URLs resolve
    /// against its BaseAddress and carry its default headers. Bodies are JSON with web defaults
    /// (camelCase unless a DTO names the key). An empty reply gives default(T); a status that is not
    /// success throws <see cref="LoodsmanClientException"/> with the reply text and status code.
    /// </summary>
    public abstract class LoodsmanClientBase
    {
        private static readonly JsonSerializerOptions _JsonOptions = new(JsonSerializerDefaults.Web);

        protected LoodsmanClientBase(string baseUrl, HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            HttpClient = httpClient;
        }

        protected string BaseUrl { get; }

        protected HttpClient HttpClient { get; }

        protected async Task<T> HttpGetAsync<T>(string url, CancellationToken cancellationToken)
        {
            return Deserialize<T>(await SendAsync(new HttpRequestMessage(HttpMethod.Get, url), cancellationToken));
        }

        protected async Task<T> HttpPostAsync<T>(string url, object body, CancellationToken cancellationToken)
        {
            return Deserialize<T>(await SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = CreateJsonContent(body) }, cancellationToken));
        }

        protected async Task HttpPostAsync(string url, object body, CancellationToken cancellationToken)
        {
            await SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = CreateJsonContent(body) }, cancellationToken);
        }

        protected async Task HttpPutAsync(string url, object body, CancellationToken cancellationToken)
        {
            await SendAsync(new HttpRequestMessage(HttpMethod.Put, url) { Content = CreateJsonContent(body) }, cancellationToken);
        }

        /// <summary>
        /// DELETE with a JSON body.
        /// </summary>
        protected async Task HttpDeleteAsync(string url, object body, CancellationToken cancellationToken)
        {
            await SendAsync(new HttpRequestMessage(HttpMethod.Delete, url) { Content = CreateJsonContent(body) }, cancellationToken);
        }

        protected async Task HttpDeleteAsync(string url, CancellationToken cancellationToken)
        {
            await SendAsync(new HttpRequestMessage(HttpMethod.Delete, url), cancellationToken);
        }

        protected async Task HttpPostFormAsync(string url, MultipartFormDataContent content, CancellationToken cancellationToken)
        {
            await SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = content }, cancellationToken);
        }

        protected async Task<T> HttpPostFormAsync<T>(string url, MultipartFormDataContent content, CancellationToken cancellationToken)
        {
            return Deserialize<T>(await SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = content }, cancellationToken));
        }

        /// <summary>
        /// Reads the reply as bytes. The download name comes from Content-Disposition and is empty
        /// when the reply has none.
        /// </summary>
        protected async Task<FileContentResult> HttpGetFileAsync(string url, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            using var response = await HttpClient.SendAsync(request, cancellationToken);
            await EnsureSuccessAsync(response, cancellationToken);
            var headers = response.Content.Headers;
            return new FileContentResult(await response.Content.ReadAsByteArrayAsync(cancellationToken), headers.ContentType?.ToString() ?? "application/octet-stream")
            {
                FileDownloadName = (headers.ContentDisposition?.FileNameStar ?? headers.ContentDisposition?.FileName)?.Trim('"') ?? string.Empty
            };
        }

        /// <summary>
        /// Query text of a value: null gives "", bools "True"/"False", dates the round-trip format.
        /// </summary>
        protected string ConvertToString(object? value, CultureInfo cultureInfo)
        {
            return value switch
            {
                null => string.Empty,
                DateTimeOffset date => date.ToString("O", cultureInfo),
                DateTime date => date.ToString("O", cultureInfo),
                _ => Convert.ToString(value, cultureInfo) ?? string.Empty
            };
        }

        private static StringContent CreateJsonContent(object body)
        {
            return new StringContent(JsonSerializer.Serialize(body, body.GetType(), _JsonOptions), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// A string reply may be a JSON string or plain text; other types must be JSON.
        /// </summary>
        private static T Deserialize<T>(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return default!;
            if (typeof(T) == typeof(string) && !text.TrimStart().StartsWith('"'))
                return (T)(object)text;
            return JsonSerializer.Deserialize<T>(text, _JsonOptions)!;
        }

        private async Task<string> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (request)
            using (var response = await HttpClient.SendAsync(request, cancellationToken))
            {
                await EnsureSuccessAsync(response, cancellationToken);
                return await response.Content.ReadAsStringAsync(cancellationToken);
            }
        }

        private static async Task EnsureSuccessAsync(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            if (response.IsSuccessStatusCode)
                return;
            var statusCode = (int)response.StatusCode;
            throw new LoodsmanClientException($"The HTTP status code of the response was not expected ({statusCode}).", statusCode, await response.Content.ReadAsStringAsync(cancellationToken));
        }
    }
}
