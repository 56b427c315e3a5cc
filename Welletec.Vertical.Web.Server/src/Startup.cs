/*
 * Registers the server's services and builds its request pipeline. Requests are authenticated by
 * JWT bearer tokens, checked against a fixed issuer and audience and the configured public key,
 * with token events resolved from dependency injection. Controllers (internal ones included), a
 * SignalR hub and Swagger are added. Managers shared by all requests are singletons, while the
 * remote-server clients and tech-data services live for one request. The pipeline handles errors
 * first, then localization, the C3D proxy and static files, then routing and authentication, and
 * finally hands unmatched requests to the applications.
 */
using System.Reflection;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.IdentityModel.Tokens;
using Welletec.Common.Web.Swagger;
using Welletec.Common.Web.Timers;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration;
using Welletec.Vertical.Web.Server.Configuration;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Настройка служб и конвейера обработки запросов сервера.
/// </summary>
/// <param name="configuration">Конфигурация с настройками сервера.</param>
internal class Startup(IConfiguration configuration)
{
    public void ConfigureServices(IServiceCollection services)
    {
        services.AddServerConfig();

        services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
        {
            // Утверждения читаются под своими именами: pkid, pkts, nameidentifier, name, role
            options.MapInboundClaims = false;
            // A token must carry the fixed issuer and audience and be signed by the key whose
            // public part the authentication config points to. User names come from "name" and
            // roles from the server's roles claim.
            options.TokenValidationParameters = new TokenValidationParameters
            {
                ValidIssuer = JwtTokenOptions.ISSUER,
                ValidAudience = JwtTokenOptions.AUDIENCE,
                IssuerSigningKey = JwtTokenOptions.GetPublicSecurityKey(configuration.GetAuthenticationConfig()),
                NameClaimType = "name",
                RoleClaimType = Globals.WebServerRolesClaim
            };
            options.EventsType = typeof(JwtTokenEvents);
        });
        // Because EventsType is set, the bearer handler resolves JwtTokenEvents from the request's
        // services, so the type must be registered here.
        services.AddScoped<JwtTokenEvents>();
        services.AddAuthorization();

        // The DTOs were written without nullable annotations: a non-nullable reference property
        // (a model's JSON-ignored Assembly, an Icon) is not implicitly required.
        services.AddControllers(options =>
            {
                // Inserted first so that text/plain bodies are offered to this formatter before
                // the default JSON one.
                options.InputFormatters.Insert(0, new TextPlainInputFormatter());
                options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true;
            })
            .ConfigureApplicationPartManager(manager => manager.FeatureProviders.Add(new InternalControllerFeatureProvider()));
        services.AddSignalR();
        services.AddSwaggerGen(options =>
        {
            // Операции группируются по [SwaggerTag] контроллера, группы идут в порядке SwaggerTags.All
            static string GetTag(ApiDescription api) => ((ControllerActionDescriptor)api.ActionDescriptor).ControllerTypeInfo.GetCustomAttribute<SwaggerTagAttribute>()?.Name ?? api.ActionDescriptor.RouteValues["controller"]!;
            options.TagActionsBy(api => [GetTag(api)]);
            // The sort key is the tag's index in SwaggerTags.All plus one, as two digits, followed
            // by the path. A tag third in the list gives "03api/…"; a tag not in the list gives
            // "00" and sorts first.
            options.OrderActionsBy(api => $"{Array.IndexOf(SwaggerTags.All, GetTag(api)) + 1:D2}{api.RelativePath}");
            // Одноимённые типы из разных пространств имён (два TechnologiesController, DTO частей) не должны совпасть
            options.CustomSchemaIds(type => type.FullName);
        });

        // IHttpClientFactory, registered here, is what ReverseProxyMiddleware takes in Invoke to
        // create its client.
        services.AddMemoryCache();
        services.AddHttpClient();
        services.AddHttpContextAccessor();

        // Singletons live for the whole process and are shared by all requests, so they must not
        // depend on the scoped services registered below.
        services.AddSingleton<ClientsNotificationService>();
        services.AddSingleton<ProductsKitsManager>();
        services.AddSingleton<UnitsDirectoryManager>();
        services.AddSingleton<ActionsManager>();
        services.AddSingleton<DailyPeriodicTimer>();
        services.AddSingleton<ReportBuilderManager>();
        // The hosted service resolves the same singleton, so the manager injected elsewhere is the
        // instance that runs in the background.
        services.AddHostedService(provider => provider.GetRequiredService<ReportBuilderManager>());
        services.AddHostedService<ServerInitializationService>();
        services.AddHostedService<AdminActionNotificationService>();

        // Each client is built by a factory delegate, giving every request scope its own instance.
        services.AddScoped(LoodsmanClientFactory.Create);
        services.AddScoped(PolynomClientFactory.Create);
        services.AddScoped(ProfilesClientFactory.Create);
        services.AddScoped(OrganizationClientFactory.Create);
        services.AddScoped<TechModelsManager>();
        services.AddScoped<TechSettingsManager>();
        services.AddScoped<ITechDataRepository, TechDataRepository>();
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILogger<Startup> logger)
    {
        // First in the pipeline, so exceptions from every later middleware and endpoint reach it.
        app.UseMiddleware<ErrorHandlerMiddleware>();
        app.ConfigureLocalization();
        app.ConfigureC3DProxy(configuration, logger);
        app.ConfigureStaticFiles(env, logger);

        // Всё, что не начинается с /api, уходит приложениям (ConfigureApplications)
        app.UseSwagger(options => options.RouteTemplate = "api/swagger/{documentName}/swagger.json");
        app.UseSwaggerUI(options => options.RoutePrefix = "api/swagger");
        app.UseRouting();
        // Authentication comes after UseRouting and before UseAuthorization, so endpoint
        // authorization metadata is checked against the signed-in user.
        app.UseAuthentication();
        app.UseAuthorization();
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
            // The hub path lies under /api, next to the controller routes.
            endpoints.MapHub<NotificationHub>("/api/notifications");
        });

        // Comes last, so only requests that no endpoint matched reach the applications.
        app.ConfigureApplications(env, logger);
    }
}
