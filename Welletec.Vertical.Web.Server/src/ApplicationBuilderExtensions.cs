/*
 * Wires the server's middleware: static folders under the content root, a per-request UI culture,
 * a redirect of the root path, single-page apps under fixed prefixes and an optional reverse
 * proxy. Each folder is checked once when the method runs, so a folder created later is not served
 * until restart. ConfigureApplications sends every request outside /api into a branch that maps
 * each app prefix through a local helper. Branches made by MapWhen do not rejoin the main
 * pipeline, so middleware added after it sees only /api requests.
 */
using Welletec.Common.Web.Extensions;
using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;

namespace Welletec.Vertical.Web.Server;

internal static class ApplicationBuilderExtensions
{
    public static IApplicationBuilder ConfigureStaticFiles(this IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
    {
        var root = env.ContentRootPath;
        var assetsPath = Path.Combine(root, "assets");
        if (Directory.Exists(assetsPath))
        {
			app.UseCommonAssets(assetsPath, "/assets");
		}
        var helpPath = Path.Combine(root, "doc");
        if (Directory.Exists(helpPath))
        {
			// The doc folder is served under the /help prefix.
			app.UseStaticFiles(new StaticFileOptions()
            {
                FileProvider = new PhysicalFileProvider(helpPath),
                RequestPath = "/help"
            });
		}

        var appsPluginsPath = Path.Combine(root, "apps/plugins");
        if (Directory.Exists(appsPluginsPath))
        {
            app.UseStaticFiles(new StaticFileOptions()
            {
                FileProvider = new PhysicalFileProvider(appsPluginsPath),
                RequestPath = "/apps/plugins"
            });
        }

        return app;
    }

    public static IApplicationBuilder ConfigureLocalization(this IApplicationBuilder app)
    {
        app.Use(async (context, next) =>
        {
            var acceptLanguage = context.Request.Headers.AcceptLanguage.ToString();
            if (!string.IsNullOrEmpty(acceptLanguage))
            {
                // Only the first header entry is used and quality weights are ignored, e.g.
                // "ru-RU,ru;q=0.9" gives "ru-RU". A first entry like "en;q=0.8" keeps its suffix.
                var culture = acceptLanguage.Split(',')[0].Trim();
                // The candidate is lowercased before the lookup. A missing or unlisted culture
                // leaves the UI culture unchanged.
                if (Globals.SupportedCultures.Contains(culture.ToLower()))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
                }
            }
            await next.Invoke();
        });
        return app;
    }

    public static IApplicationBuilder ConfigureApplications(this IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
    {
        var root = env.ContentRootPath;
        var appsPath = Path.Combine(root, "apps");

        // The root address leads to the client application.
        app.Use(async (context, next) =>
        {
            // Only the exact root path matches; "/client" and the rest pass through.
            if (context.Request.Path == "/")
            {
                context.Response.Redirect("/client/");
                // Returning without calling next ends the request after the redirect.
                return;
            }
            await next.Invoke();
        });

        // StartsWithSegments matches whole segments, ignoring case: "/api/x" and "/API" stay in
        // the main pipeline, while "/apix" enters the branch.
        app.MapWhen(
            (context) => !context.Request.Path.StartsWithSegments(new PathString("/api")),
            (builder) =>
            {
                ConfigureApplications(builder, appsPath, logger);
            });
        return app;
    }

    public static IApplicationBuilder ConfigureC3DProxy(this IApplicationBuilder app, IConfiguration config, ILogger<Startup> logger)
    {
        // A missing or empty "C3DProxy" setting only logs, and no proxy is registered.
        var proxyValue = config.GetValue(typeof(string), "C3DProxy")?.ToString();
        if (!string.IsNullOrEmpty(proxyValue))
        {
            // The trailing slash is trimmed so the target has a single separator: "base/" becomes
            // "base/wrpc".
            app.UseMiddleware<ReverseProxyMiddleware>("/wrpc", $"{proxyValue.TrimEnd('/')}/wrpc");
        }
        else
        {
            logger.LogInformation("Не указан адрес для проксирования запросов C3D");
        }
        return app;
    }

    private static void ConfigureApplications(IApplicationBuilder app, string appsPath, ILogger<Startup> logger)
    {
        // Map removes the prefix from Request.Path, so files are looked up relative to the app
        // folder.
        app.Map("/client", builder =>
        {
            ConfigureApplication(builder, Path.Combine(appsPath, "vertical"));
        });

        app.Map("/config-editor", builder =>
        {
            ConfigureApplication(builder, Path.Combine(appsPath, "config-editor"));
        });

        app.Map("/model-editor", builder =>
        {
            ConfigureApplication(builder, Path.Combine(appsPath, "model-editor"));
        });

        app.Map("/administrator", builder =>
        {
            ConfigureApplication(builder, Path.Combine(appsPath, "administrator"));
        });

        void ConfigureApplication(IApplicationBuilder builder, string appPath)
        {
            // If the folder is missing, the error is logged and the branch stays empty, so
            // requests under that prefix reach the end of the branch unanswered.
            if (!Directory.Exists(appPath))
            {
                logger.LogError("Не удалось подключить приложение {Path}", appPath);
                return;
            }

            // Static files refuse unknown extensions by default. Adding .properties to the default
            // table lets those files be served.
            var mappings = new FileExtensionContentTypeProvider();
			mappings.Mappings[".properties"] = "application/octet-stream";
			var fileOptions = new StaticFileOptions()
            {
                FileProvider = new PhysicalFileProvider(appPath),
                ContentTypeProvider = mappings
			};

            builder.UseSpaStaticFiles(fileOptions);
            // Paths that match no file fall back to the app's default page, read with the same
            // file options.
            builder.UseSpa(spa =>
            {
                // The timeout is five minutes.
                spa.Options.StartupTimeout = new TimeSpan(0, 5, 0);
                spa.Options.DefaultPageStaticFileOptions = fileOptions;
            });

            logger.LogInformation("Подключено приложение {Path}", appPath);
        }
    }
}
