using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Welletec.Vertical.Web.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welletec.Vertical.Tests.WebServer;

/// <summary>
/// The stand-in server and the web server on free loopback ports, the web server started as its
/// start builds it (behind the licence check) with the sample config pointed at the stand-in.
/// One per test class: each class gets fresh seed data.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    public const string RestoreModelAction = "3F8A6B1E-4C7E-4D52-9F04-5ED0E3C315A7";
    public const string RestoreSettingsAction = "D0F1C2A9-6E54-4F39-A9E1-274A98472D4D";
    public const string ImportModelAction = "5324be54-42d4-4e19-b6b4-6967a0f57c15";

    /// <summary>The guid of the seed's `user`, to whom rights are granted.</summary>
    public const string UserGuid = "8eb728a8-4b0b-4832-aa32-5c4d3b00182e";

    private WebApplication _StandIn = null!;
    private IHost _Host = null!;

    public Uri StandInAddress { get; private set; } = null!;

    public Uri ServerAddress { get; private set; } = null!;

    public IServiceProvider Services => _Host.Services;

    public async Task InitializeAsync()
    {
        _StandIn = StandInServer.StandIn.Build(["--urls", "http://127.0.0.1:0"]);
        await _StandIn.StartAsync();
        StandInAddress = new Uri(_StandIn.Urls.Single());

        var config = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "Welletec.Vertical.Web.Server.config"))
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["commonServer:remoteAddress"] = StandInAddress.ToString().TrimEnd('/'),
                ["commonServer:localAddress"] = StandInAddress.ToString().TrimEnd('/'),
            })
            .Build();
        _Host = Program.CreateHostBuilder(["--urls", "http://127.0.0.1:0"], config).Build();
        await _Host.StartAsync();
        ServerAddress = new Uri(_Host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First());
    }

    public async Task DisposeAsync()
    {
        await _Host.StopAsync();
        _Host.Dispose();
        await _StandIn.StopAsync();
        await _StandIn.DisposeAsync();
    }

    /// <summary>A client of the web server carrying the token of the stand-in's login.</summary>
    public async Task<HttpClient> LoginAsync(string login = "admin", string password = "admin")
    {
        using var standIn = new HttpClient { BaseAddress = StandInAddress };
        var answer = await standIn.PostAsJsonAsync("api/v1/auth/login", new { login, password });
        var token = (await answer.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("accessToken").GetString();
        var client = new HttpClient { BaseAddress = ServerAddress };
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }

    /// <summary>A client of the stand-in's document-management server, on the seeded database, carrying the token of the given client.</summary>
    public HttpClient PdmClient(HttpClient client, HttpMessageHandler? handler = null)
    {
        var pdm = new HttpClient(handler ?? new HttpClientHandler()) { BaseAddress = StandInAddress };
        pdm.DefaultRequestHeaders.Authorization = client.DefaultRequestHeaders.Authorization;
        pdm.DefaultRequestHeaders.Add("x-loodsman-db-name", "Vertical");
        return pdm;
    }

    /// <summary>Starts an admin action and waits for its end; returns its last state.</summary>
    public static async Task<JsonElement> RunActionAsync(HttpClient admin, string actionId)
    {
        (await admin.PostAsync($"api/admin/actions/{actionId}/start", null)).EnsureSuccessStatusCode();
        for (var i = 0; i < 600; i++)
        {
            var state = await (await admin.PostAsync($"api/admin/actions/get-state?id={actionId}", null)).Content.ReadFromJsonAsync<JsonElement>();
            if (state.GetProperty("state").ToString() is not ("InProgress" or "1"))
                return state;
            await Task.Delay(100);
        }
        throw new TimeoutException(actionId);
    }
}
