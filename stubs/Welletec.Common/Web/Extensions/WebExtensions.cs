// Stand-in for the maker's Welletec.Common web extension methods, which no registry serves.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

namespace Welletec.Common.Web.Extensions;

public static class CommonAssetsExtensions
{
    /// <summary>Serves the files of the folder (the shared assets) under the request path.</summary>
    public static IApplicationBuilder UseCommonAssets(this IApplicationBuilder app, string path, string requestPath) =>
        app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(path), RequestPath = requestPath });
}

public static class HeaderDictionaryExtensions
{
    /// <summary>The token of an "Authorization: Bearer &lt;token&gt;" header, or null when the request has none.</summary>
    public static string? GetJwtAccessToken(this IHeaderDictionary headers)
    {
        var authorization = headers.Authorization.ToString();
        return authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization["Bearer ".Length..].Trim() : null;
    }
}
