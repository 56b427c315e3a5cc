/*
 * Forwards each request whose path starts with the prefix segment to the target base URL, copying
 * the method, body, query and headers. It then streams the upstream status, headers and body back.
 * Any other request goes unchanged to the next middleware.
 */
namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Пересылает запросы с префиксом <paramref name="prefix"/> по адресу <paramref name="target"/> и возвращает ответ.
/// </summary>
internal class ReverseProxyMiddleware(RequestDelegate next, string prefix, string target)
{
    public async Task Invoke(HttpContext context, IHttpClientFactory httpClientFactory)
    {
        // Whole segments are compared: the prefix "/c3d" matches "/c3d/x", leaving "/x" as the
        // rest, but does not match "/c3dx".
        if (!context.Request.Path.StartsWithSegments(prefix, out var rest))
        {
            await next(context);
            return;
        }

        using var request = new HttpRequestMessage(new HttpMethod(context.Request.Method), target + rest + context.Request.QueryString);
        // A body is attached only when the request announces one, either by a positive length or
        // by a transfer encoding.
        if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
            request.Content = new StreamContent(context.Request.Body);
        // Host is dropped so that HttpClient sets it from the target URL.
        foreach (var header in context.Request.Headers.Where(header => !string.Equals(header.Key, "Host", StringComparison.OrdinalIgnoreCase)))
        {
            // Headers that request headers refuse, such as Content-Type, go on the content
            // instead; without a body they are lost.
            if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value.ToArray()))
                request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value.ToArray());
        }

        // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed
        // rather than buffered. A client disconnect cancels the upstream call.
        using var response = await httpClientFactory.CreateClient().SendAsync(request, HttpCompletionOption.ResponseHeadersRead, context.RequestAborted);
        context.Response.StatusCode = (int)response.StatusCode;
        foreach (var header in response.Headers.Concat(response.Content.Headers))
            context.Response.Headers[header.Key] = header.Value.ToArray();
        // Тело передаётся заново, поэтому прежняя разбивка на части не применяется
        context.Response.Headers.Remove("transfer-encoding");
        await response.Content.CopyToAsync(context.Response.Body, context.RequestAborted);
    }
}
